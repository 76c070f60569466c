// Stand-in for the Welririx application framework, the host of the applets: only the members that
// this project calls, and the host's driving of an applet (Open, Close).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.Hosting;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Security.Authentication;
using Welririx.UI.Web.Controls;

namespace Welririx.Security.Authentication
{
	public class User
	{
		public long AgencyKey { get; set; }
	}
}

namespace Welririx.Core
{
	public enum ResultSeverity { Information, Error }

	public class Result
	{
		public static readonly Result Success = new Result(null, 0, ResultSeverity.Information, "Success");
		private readonly ResultSeverity m_Severity;

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			m_Severity = severity;
			Message = message;
		}

		public string Message { get; private set; }
		public bool IsSuccess { get { return m_Severity != ResultSeverity.Error; } }

		public static Result operator +(Result first, Result second)
		{
			if (first.IsSuccess)
				return second;
			if (second.IsSuccess)
				return first;
			return new Result(first, 0, ResultSeverity.Error, first.Message + "\n" + second.Message);
		}
	}

	public static class ServerApplication
	{
		public static object NewComponent(string moniker, User user)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(moniker);
				if (type != null)
					return Activator.CreateInstance(type, user);
			}
			return null;
		}

		public static class Strings
		{
			public static string LoadLocalString(string key, object owner)
			{
				return new ResourceManager("Strings", owner.GetType().Assembly).GetString(key);
			}
		}
	}
}

namespace Welririx.Core.Business
{
	public class ComponentList
	{
		private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

		public void Add(object component, string id)
		{
			m_Components[id] = component;
		}

		public object GetByID(string id)
		{
			object component;
			m_Components.TryGetValue(id, out component);
			return component;
		}
	}
}

namespace Welririx.UI.Web
{
	public class Command
	{
		private readonly string m_Text;
		protected Command(string text) { m_Text = text; }
		public override string ToString() { return m_Text; }
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType { OK }
		public CmdShowMessageBox(string message, MessageBoxType type) : base("ShowMessageBox " + type + ": " + message) { }
	}

	public class CmdSetPageState : Command
	{
		public CmdSetPageState(bool state) : base("SetPageState " + state) { }
	}

	public class CmdSetControlAttribute : Command
	{
		public CmdSetControlAttribute(string id, string attribute, object value) : base("SetControlAttribute " + id + " " + attribute + "=" + value) { }
	}

	public abstract class VisualApplet
	{
		public string PagePath { get; set; }
		public User CurrentUser { get; private set; }
		public ComponentList CompList { get; } = new ComponentList();
		public Page Page { get; } = new Page();
		public Dictionary<string, object> ControlValues { get; } = new Dictionary<string, object>();
		public string ViewTabTitle { get; private set; }
		public string ViewPageUrl { get; private set; }
		public string ViewPageHtml { get; private set; }

		protected abstract string PageUrl { get; }
		public abstract Result InitView();
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual void CleanUpStateSettings() { }

		public Result Open(User user)
		{
			CurrentUser = user;
			Result result = SetDefaultValues();
			if (result.IsSuccess)
				result += InitialLoad();
			if (result.IsSuccess)
				result += InitView();
			return result;
		}

		public void Close()
		{
			CleanUpStateSettings();
		}

		public object NewComponent(string moniker, User user)
		{
			return ServerApplication.NewComponent(moniker, user);
		}

		public object GetControlValue(string id)
		{
			return ControlValues[id];
		}

		public Result SetViewPage(string url)
		{
			PageRenderer renderer = (PageRenderer)ApplicationHost.CreateApplicationHost(typeof(PageRenderer), "/", Path.GetFullPath(Path.GetDirectoryName(url)));
			ViewPageUrl = url;
			ViewPageHtml = renderer.Render(Path.GetFileName(url));
			return Result.Success;
		}

		public Result SetViewTabTitle(string title)
		{
			ViewTabTitle = title;
			return Result.Success;
		}

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
		{
			return Page.AddCommand(new CmdShowMessageBox(message, type));
		}
	}

	public class PageRenderer : MarshalByRefObject
	{
		public string Render(string page)
		{
			StringWriter writer = new StringWriter();
			HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, "", writer));
			return writer.ToString();
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		public List<Command> Commands { get; } = new List<Command>();

		public Result AddCommand(Command command)
		{
			Commands.Add(command);
			return Result.Success;
		}
	}

	public class GroupArea : System.Web.UI.WebControls.Panel { }
	public class EditBox : System.Web.UI.WebControls.TextBox { }
	public class Label : System.Web.UI.WebControls.Label { }
	public class RadioButton : System.Web.UI.WebControls.RadioButton { }
	public class NavigationBar : System.Web.UI.WebControls.Panel { }
	public class Button : System.Web.UI.WebControls.Button { }
}
