/*
 * Displays a tree of organizational units with a single root node and the shared image list,
 * loading children when a node is first expanded rather than up front.
 */
using System.Windows.Forms;
using ActiveDirectoryLibrary;
using System.ComponentModel;

namespace ActiveDirectoryUILibrary
{
    /// <summary>
    /// Provides a customized TreeView control for browsing Organizational Units
    /// of an Active Directory domain
    /// </summary>    
    public class OUBrowserTreeView : TreeView
    {
        private System.ComponentModel.IContainer components;

        public OUBrowserTreeView()
        {
            InitializeComponent();
            // Uses the one static list shared by every tree, so ImageListIndex values match the
            // icons.
            this.ImageList = ActiveDirectoryImageList.GetImageList();
        }

        /// <summary>
        /// Gets/Sets the root organizational unit to display in the Tree
        /// </summary>
        public OUTreeNode RootOU
        {
            // Returns null when the tree is empty or its first node is not an OUTreeNode.
            get { return this.Nodes.Count > 0 ? this.Nodes[0] as OUTreeNode : null; }
            set
            {
                // Clearing first keeps at most one root node; assigning null leaves the tree
                // empty.
                this.Nodes.Clear();
                if (value != null)
                {
                    this.Nodes.Add(value);
                }
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // OU nodes rebuild their children just before expanding, and for them the base call,
            // which raises BeforeExpand, is skipped.
            if (e.Node is OUTreeNode)
            {
                ((OUTreeNode)e.Node).UpdateChildren();
            }
            else
            {
                base.OnBeforeExpand(e); 
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
