/*
 * Identifiers for log entries; WriteLog posts each value's number and name.
 */
using BelneVel.KRCModel;
using BelneVel.KRCModel.Messages;

namespace BelneVel.InstallTech
{
	enum LogMessages : int
	{
		SetupPrepared = 2,
	}
}
