using System;
using System.Windows.Forms;
using ActiveDirectoryLibrary;

namespace ActiveDirectoryUILibrary
{
    /// <summary>
    /// Provides a TreeNode for displaying Active Directory Organization Units
    /// (OUs)
    /// </summary>
    public class OUTreeNode : TreeNode
    {
        private ActiveDirectoryOU directoryObject;

        /// <summary>
        /// Provides a TreeNode for displaying Active Directory Organization Units
        /// </summary>
        /// <param name="ou">The OU represented by this node</param>
        public OUTreeNode(ActiveDirectoryOU ou)
        {
            if (ou == null)
            {
                throw new ArgumentNullException("ou");
            }

            // set the text from the OU name
            this.Text = ou.Name;
            // Falls back to the canonical name when the OU has no name, so the node never shows
            // empty text while either is set.
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = ou.CanonicalName;
            }

            // Null was rejected above, so DirectoryObject is never null for a constructed node.
            this.directoryObject = ou;

            // children are created on demand when the node is expanded

            // add placeholder node so the node can be expanded
            this.Nodes.Add("...");
        }

        /// <summary>
        /// Gets the ActiveDirectoryOU represented by this OUTreeNode
        /// </summary>
        public ActiveDirectoryOU DirectoryObject
        {
            get { return this.directoryObject; }
        }

        /// <summary>
        /// Resets the tree's child nodes
        /// </summary>
        public void UpdateChildren()
        {
            // Clearing first removes the placeholder and any earlier load; if enumeration fails
            // the node ends with no children.
            this.Nodes.Clear();
            try
            {
                TreeNode node;
                foreach (ActiveDirectoryObject d in this.DirectoryObject.Children)
                {
                    node = null;

                    // first verify the category is an OU
                    Category c = d.Category;
                    // Only organizational units become nodes; other child objects are skipped.
                    if (c == Category.OU)
                    {
                        node = new OUTreeNode((ActiveDirectoryOU)d);
                        // Each child OU carries its own placeholder from its constructor, so it
                        // can be expanded to load the next level.
                        node.ImageIndex = ActiveDirectoryImageList.ImageListIndex.FolderClosed;
                        node.SelectedImageIndex = ActiveDirectoryImageList.ImageListIndex.FolderOpen;
                    }

                    if (node != null)
                    {
                        // Children loaded before an exception stay in the tree; the exception is
                        // swallowed, leaving a partial list.
                        this.Nodes.Add(node);     
                    }                    
                }
            }
            catch(Exception)
            {
                // do nothing
            }
        }
    }
}
