namespace BelneVel.InstallTech
{
    using System;
    using System.Threading;
    using System.Windows.Forms;



    #region Communication

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Messages for GUI Thread
    /// </summary>
    /// <remarks>
    /// Codes used for the communication between the GUI thread and the
    /// working thread of the plugin.
    /// </remarks>
    enum Messages
    {
        /// <summary>
        /// Numeric values are fixed codes shared by the GUI and worker threads, so existing values
        /// must not be renumbered; append new codes with unused numbers.
        /// </summary>
        MessageInstallSW = 1,           // Message for installing the software
        MessageDeinstallSW = 2,         // Message for deinstallation of the software

        InstallPathNotFound = 3,        // Error: installation path not found
        DeinstallPathNotFound = 4,      // Error: deinstallation path not found
        TPNotAllowedToDeinstall = 5,    // Error: don't deinstall the current teach pendant
        TPAlreadySelToDeinstall = 6,    // Error: selected teach pendant already selected for deinstallation
        TPAlreadySelToInstall = 7,      // Error: selected teach pendant already selected for installation
        SourceNotValid = 8,             // Error: source is not valid
        DirectoryFailedToCreate = 9,    // Error: failed to create directory
        ErrorCopyFiles = 10,            // Error: failed to copy files

        /// <summary>
        /// Value 11 sits between the error codes, so message kinds cannot be told apart by numeric
        /// range alone.
        /// </summary>
        MessageInstallKrc = 11,         // Message for installing the software to a KR C system

        CopyFilesInProgress = 12,       // Warning: copying files already in progress
        ErrorMoveFiles = 13,            // Error: failed to move files while updating a KRC
        WrongPathFormat = 14,           // Error: wrong path format specified in .ini
        DirectoryNotFound = 15,         // Error: specified directory not found
        DeletingDirectoryFailed = 16,   // Error: deleting directory failed
        ErrorMoveDirectory = 17,        // Error: moving a directory failed
        NoKrcSoftware = 18,             // Error: no KRC software to install on BUS TP
        PleaseCheckAndDeleteDir = 19,   // Error: failed to move directory, check and delete manually
        /// <summary>
        /// Value 20 is not assigned; CopyFilesSuccess deliberately stays at 21 rather than
        /// following 19.
        /// </summary>
        CopyFilesSuccess = 21,          // Message that copying has been successful

        /// <summary>
        /// Unlike the error codes, this reports a successful update whose files take effect only
        /// after a cold boot.
        /// </summary>
        UpdatePreparedColdBoot = 22,		// Message informing the user about the updated Files requiring a ColdBoot

        /// <summary>
        /// Values 23 to 39 and 41 to 59 are unassigned, leaving gaps between groups of codes.
        /// </summary>
        FailedToCreateShortcut = 40,	// Error: creating an IconLink has failed

        /// <summary>
        /// This code has no description; treat it as an error reported when the startup path cannot
        /// be determined.
        /// </summary>
        FailedToGetStartupPath = 60,
    };

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Delegate to the install method of the plugin.
    /// </summary>
    public delegate void StartInstall();

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Delegate to the uninstall method of the plugin.
    /// </summary>
    public delegate void StartUninstall();

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Delegate to the update method of the plugin.
    /// </summary>
    public delegate void StartUpdate();

    #endregion
}
