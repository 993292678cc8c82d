/*
 * Shows an OUBrowserTreeView in a real Form and checks that child nodes list only OUs, in the
 * order the root returns them. Each OU node starts with a single "..." placeholder so it can be
 * expanded. Expanding replaces the placeholder with the real child OUs, and setting RootOU to null
 * clears the tree.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ActiveDirectoryLibrary;
using ActiveDirectoryUILibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Job 27: browsing OUs in a tree, in a real window
	/// </summary>
	public class TreeViewTests
	{
		[Fact]
		public void BrowsesOUsInATree()
		{
			ActiveDirectoryOU Root = new ActiveDirectoryOU(Seed.Root, Seed.Logon);
			// Expected texts come from the root's own child list, keeping only OU= entries and
			// their names, so containers such as CN=Users are left out.
			List<string> OUs = Root.GetPathsOfChildren().FindAll(Child => Child.StartsWith("OU="))
				.ConvertAll(Child => ActiveDirectoryObject.GetName(Child));
			using (Form Window = new Form())
			{
				OUBrowserTreeView Tree = new OUBrowserTreeView();
				Window.Controls.Add(Tree);
				Window.Show();
				Tree.RootOU = new OUTreeNode(Root);
				// The root node is labelled with the root's canonical name.
				Assert.Equal("example.com/", Tree.RootOU.Text);
				Tree.RootOU.Expand();

				List<string> Texts = new List<string>();
				foreach (OUTreeNode Node in Tree.RootOU.Nodes)
				{
					Texts.Add(Node.Text);
					// Every OU node shows the closed-folder image and switches to the open folder
					// when selected.
					Assert.Equal(ActiveDirectoryImageList.ImageListIndex.FolderClosed, Node.ImageIndex);
					Assert.Equal(ActiveDirectoryImageList.ImageListIndex.FolderOpen, Node.SelectedImageIndex);
					Assert.Equal("...", Node.Nodes[0].Text);
					Assert.Single(Node.Nodes);
				}
				Assert.Equal(OUs, Texts);
				Assert.Contains("Sales", Texts);
				Assert.DoesNotContain("Users", Texts);

				// Nodes follow the order of Texts, so IndexOf finds the Engineering node directly.
				OUTreeNode Engineering = (OUTreeNode)Tree.RootOU.Nodes[Texts.IndexOf("Engineering")];
				Engineering.Expand();
				Assert.Equal("Build", Engineering.Nodes[0].Text);
				Assert.Equal("LDAP://localhost/OU=Build,OU=Engineering,DC=example,DC=com", ((OUTreeNode)Engineering.Nodes[0]).DirectoryObject.Path);
				Assert.Single(Engineering.Nodes);

				Tree.RootOU = null;
				Assert.Null(Tree.RootOU);
				Assert.Empty(Tree.Nodes);
			}
		}
	}
}
