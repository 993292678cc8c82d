using System;
using System.DirectoryServices;
using System.Windows.Forms;
using ActiveDirectoryLibrary;
using ActiveDirectoryUILibrary;

namespace Example
{
	/// <summary>
	/// Shows both libraries at work: the domain of a root path's server, the root's children, and
	/// a window that browses the OUs below the root.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Arguments: a root path, a user name and a password
		/// </summary>
		[STAThread]
		public static int Main(string[] Args)
		{
			if (Args.Length != 3)
			{
				Console.Error.WriteLine("Usage: Example.exe <root path> <user name> <password>");
				return 2;
			}

			ActiveDirectoryOU Root;
			try
			{
				Console.WriteLine("Domain: " + Network.GetDomainName(ActiveDirectoryObject.GetServer(Args[0])));
				Root = new ActiveDirectoryOU(Args[0], Args[1], Args[2], AuthenticationTypes.None);
				foreach (ActiveDirectoryObject Child in Root.Children)
					Console.WriteLine(Child.LocalPath + " (" + Child.Category + ")");
			}
			catch (Exception Error)
			{
				Console.Error.WriteLine("Error: " + Error.Message);
				return 1;
			}

			Form Window = new Form();
			Window.Text = Root.Path;
			OUBrowserTreeView Tree = new OUBrowserTreeView();
			Tree.Dock = DockStyle.Fill;
			Window.Controls.Add(Tree);
			Tree.RootOU = new OUTreeNode(Root);
			Tree.RootOU.Expand();
			Application.Run(Window);
			return 0;
		}
	}
}
