// Stand-in for the operator panel's model (BelneVel.KRCModel and its Messages, LogBook, Robot and
// Robot.PowerManagement parts): the messages and dialogs the panel shows, its log book, the module texts
// and the robot's start type. The panel stand-in (stubs/Host) shows them; calls may come from any thread.
namespace BelneVel.KRCModel
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Text.RegularExpressions;
	using Microsoft.Win32;
	using BelneVel.KRCModel.LogBook;
	using BelneVel.KRCModel.Messages;
	using BelneVel.KRCModel.Robot;

	public interface IKRCModel : IServiceProvider
	{
		MessageList Messages { get; }

		LogList LogBook { get; }

		Language Language { get; }
	}

	/// <summary>
	/// The panel's model, with the robot as its IRobot service.
	/// </summary>
	public class PanelModel : IKRCModel
	{
		private MessageList messages;
		private LogList logBook;
		private Language language;
		private PanelRobot robot = new PanelRobot();

		/// <summary>
		/// textFolder holds a "module.texts" file per module. Registry keys that Windows always has
		/// are made where the machine's registry lacks them.
		/// </summary>
		public PanelModel(string textFolder)
		{
			this.language = new Language(textFolder);
			this.messages = new MessageList(this.language);
			this.logBook = new LogList(this.language);
			Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce").Close();
		}

		public MessageList Messages
		{
			get { return this.messages; }
		}

		public LogList LogBook
		{
			get { return this.logBook; }
		}

		public Language Language
		{
			get { return this.language; }
		}

		public PanelRobot Robot
		{
			get { return this.robot; }
		}

		public object GetService(Type serviceType)
		{
			return serviceType == typeof(IRobot) ? this.robot : null;
		}
	}

	/// <summary>
	/// The module texts: lines "key=text" in "module.texts"; a key with no text reads as the key.
	/// </summary>
	public class Language
	{
		private string folder;
		private Hashtable modules = new Hashtable();

		public Language(string folder)
		{
			this.folder = folder;
		}

		public string GetLanguageString(string module, string key)
		{
			lock (this.modules)
			{
				Hashtable texts = (Hashtable)this.modules[module];
				if (texts == null)
				{
					texts = Load(Path.Combine(this.folder, module + ".texts"));
					this.modules[module] = texts;
				}
				string text = (string)texts[key];
				return text != null ? text : key;
			}
		}

		/// <summary>
		/// The text of the key with its parameters filled in for {0}, {1}, ...; a placeholder with no
		/// parameter given stays as it is.
		/// </summary>
		public string Format(string module, string key, string[] parameter)
		{
			string[] values = parameter ?? new string[0];
			return Regex.Replace(this.GetLanguageString(module, key), @"\{(\d+)\}",
				match => int.Parse(match.Groups[1].Value) < values.Length ? values[int.Parse(match.Groups[1].Value)] : match.Value);
		}

		/// <summary>
		/// Forgets the texts read, so they are read again from the files.
		/// </summary>
		public void Reload()
		{
			lock (this.modules)
			{
				this.modules.Clear();
			}
		}

		private static Hashtable Load(string file)
		{
			Hashtable texts = new Hashtable();
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					int separator = line.IndexOf('=');
					if (separator > 0 && !line.StartsWith("#"))
					{
						texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
					}
				}
			}
			return texts;
		}
	}
}

namespace BelneVel.KRCModel.Messages
{
	using System;
	using System.Collections;

	public delegate void MessageEventHandler(object sender, MessageEventArgs ea);

	public class MessageEventArgs : EventArgs
	{
	}

	public class MessageData
	{
		public enum MessageTypes
		{
			Info,
			State,
			DialogIconQuestion
		}

		internal MessageList owner;
		private MessageTypes type;
		private string module;
		private string key;
		private string[] parameter;

		internal MessageData(MessageList owner, MessageTypes type, string module, string key, string[] parameter)
		{
			this.owner = owner;
			this.type = type;
			this.module = module;
			this.key = key;
			this.parameter = parameter;
		}

		public MessageTypes Type
		{
			get { return this.type; }
		}

		public string Key
		{
			get { return this.key; }
		}

		/// <summary>
		/// The module's text of the message key with the parameters filled in.
		/// </summary>
		public string Text
		{
			get { return this.owner.Language.Format(this.module, this.key, this.parameter); }
		}

		/// <summary>
		/// Takes the message off the panel.
		/// </summary>
		public void Remove()
		{
			this.owner.Remove(this);
		}
	}

	/// <summary>
	/// A message with answer buttons; a blank answer is a disabled button.
	/// </summary>
	public class DialogData : MessageData
	{
		private string[] answers;
		private int answer = -1;

		internal DialogData(MessageList owner, MessageTypes type, string module, string key, string[] answers, string[] parameter)
			: base(owner, type, module, key, parameter)
		{
			this.answers = answers;
		}

		public event MessageEventHandler Answered;

		public string[] Answers
		{
			get { return this.answers; }
		}

		/// <summary>
		/// The position of the button pressed, -1 before.
		/// </summary>
		public int Answer
		{
			get { return this.answer; }
		}

		/// <summary>
		/// A press of button index: the dialog leaves the panel and Answered is raised.
		/// </summary>
		public void Press(int index)
		{
			if (this.answers[index].Trim().Length == 0)
			{
				throw new ArgumentException("button " + index + " is disabled");
			}
			this.answer = index;
			this.Remove();
			if (this.Answered != null)
			{
				this.Answered(this, new MessageEventArgs());
			}
		}
	}

	/// <summary>
	/// The messages on the panel, oldest first.
	/// </summary>
	public class MessageList
	{
		private Language language;
		private ArrayList items = new ArrayList();

		internal MessageList(Language language)
		{
			this.language = language;
		}

		public event EventHandler Changed;

		public Language Language
		{
			get { return this.language; }
		}

		public MessageData[] Items
		{
			get
			{
				lock (this.items)
				{
					return (MessageData[])this.items.ToArray(typeof(MessageData));
				}
			}
		}

		public MessageData CreateMessage(MessageData.MessageTypes type, string source, int id, string module,
			string key, string[] parameter)
		{
			return new MessageData(this, type, module, key, parameter);
		}

		public DialogData CreateDialog(string source, int id, string module, string key, string[] answers)
		{
			return new DialogData(this, MessageData.MessageTypes.DialogIconQuestion, module, key, answers, new string[0]);
		}

		public DialogData CreateDialog(MessageData.MessageTypes type, string source, int id, string module, string key,
			string[] answers, bool[] buttonEnable, string[] parameter, bool[] boolParameter, DateTime time)
		{
			string[] enabledAnswers = new string[answers.Length];
			for (int i = 0; i < answers.Length; i++)
			{
				enabledAnswers[i] = buttonEnable[i] ? answers[i] : string.Empty;
			}
			return new DialogData(this, type, module, key, enabledAnswers, parameter);
		}

		public MessageData Add(MessageData message)
		{
			lock (this.items)
			{
				this.items.Add(message);
			}
			this.OnChanged();
			return message;
		}

		internal void Remove(MessageData message)
		{
			lock (this.items)
			{
				this.items.Remove(message);
			}
			this.OnChanged();
		}

		private void OnChanged()
		{
			if (this.Changed != null)
			{
				this.Changed(this, EventArgs.Empty);
			}
		}
	}
}

namespace BelneVel.KRCModel.LogBook
{
	using System;
	using System.Collections;

	public class LogData
	{
		public enum LogClasses
		{
			Operator
		}

		public enum LogTypes
		{
			LogFile
		}

		private string key;
		private string text;

		internal LogData(string key, string text)
		{
			this.key = key;
			this.text = text;
		}

		public string Key
		{
			get { return this.key; }
		}

		public string Text
		{
			get { return this.text; }
		}
	}

	/// <summary>
	/// The log book's entries, oldest first.
	/// </summary>
	public class LogList
	{
		private Language language;
		private ArrayList items = new ArrayList();

		internal LogList(Language language)
		{
			this.language = language;
		}

		public event EventHandler Changed;

		public LogData[] Items
		{
			get
			{
				lock (this.items)
				{
					return (LogData[])this.items.ToArray(typeof(LogData));
				}
			}
		}

		public LogData CreateLog(LogData.LogClasses logClass, LogData.LogTypes logType, string source, uint id,
			string module, string key, string[] parameter)
		{
			return new LogData(key, this.language.Format(module, key, parameter));
		}

		public void Add(LogData log)
		{
			lock (this.items)
			{
				this.items.Add(log);
			}
			if (this.Changed != null)
			{
				this.Changed(this, EventArgs.Empty);
			}
		}
	}
}

namespace BelneVel.KRCModel.Robot.PowerManagement
{
	/// <summary>
	/// How the controller starts next; Unchanged until a plug-in asks for another.
	/// </summary>
	public enum PowerStartTypes
	{
		Unchanged,
		ColdStart
	}

	public interface IPowerManagement
	{
		PowerStartTypes StartType { get; set; }
	}
}

namespace BelneVel.KRCModel.Robot
{
	using System;
	using BelneVel.KRCModel.Robot.PowerManagement;

	public interface IRobot
	{
		IPowerManagement PowerManagement { get; }
	}

	/// <summary>
	/// The robot as the panel sees it: only its start type.
	/// </summary>
	public class PanelRobot : IRobot, IPowerManagement
	{
		private PowerStartTypes startType;

		public event EventHandler Changed;

		public IPowerManagement PowerManagement
		{
			get { return this; }
		}

		public PowerStartTypes StartType
		{
			get
			{
				return this.startType;
			}
			set
			{
				this.startType = value;
				if (this.Changed != null)
				{
					this.Changed(this, EventArgs.Empty);
				}
			}
		}
	}
}
