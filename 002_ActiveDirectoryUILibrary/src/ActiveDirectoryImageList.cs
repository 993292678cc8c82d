using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace ActiveDirectoryUILibrary
{
    /// <summary>
    /// Provides an image list common to Active Directory
    /// applications
    /// </summary>
    public class ActiveDirectoryImageList 
    {
        /// <summary>
        /// Created on first call to GetImageList and shared by every caller, so all trees using it
        /// see the same image indices.
        /// </summary>
        private static ImageList imageList;

        // no instances of this class
        private ActiveDirectoryImageList()
        {
        }

        /// <summary>
        /// Provides an image list common to Active Directory applications.
        /// For a list of images in the image list, see the ImageListIndex
        /// </summary>
        public static ImageList GetImageList()
        {
            // Lazy creation with no locking; intended for use from the UI thread that builds the
            // controls.
            if (imageList == null)
            {
                imageList = new ImageList();
                // Must follow creation of the list, since InitializeImageList adds straight into
                // the static field.
                InitializeImageList();
            }
            return imageList;
        }

        /// <summary>
        /// Provides various static index values for accessing the image list
        /// provided by the ActiveDirectoryImageList class
        /// </summary>
        public class ImageListIndex
        {
            public ImageListIndex()
            {
            }

            /// <summary>
            /// Each index here must match the position at which InitializeImageList adds the image;
            /// reordering either side shows wrong icons.
            /// </summary>
            public static int Network
            {
                get { return 0; }
            }

            public static int FolderClosed
            {
                get { return 1; }
            }

            public static int FolderOpen
            {
                get { return 2; }
            }

            public static int User
            {
                get { return 3; }
            }

            public static int Users
            {
                get { return 4; }
            }
        }
        private static void InitializeImageList()
        {
            // Add order fixes the indices: Network 0, FolderClosed 1, FolderOpen 2, User 3, Users
            // 4.
            imageList.Images.Add(GetNetworkImage());
            imageList.Images.Add(GetFolderClosedImage());
            imageList.Images.Add(GetFolderOpenImage());
            imageList.Images.Add(GetUserImage());
            imageList.Images.Add(GetUsersImage());
        }
        /// <summary>
        /// Gets the image to use to denote a folder that is closed
        /// </summary>        
        public static Image GetFolderClosedImage()
        {
            // The resource name is namespace plus folder plus file name; renaming or moving the
            // embedded bitmap makes the stream null and the Bitmap constructor throw.
            return new Bitmap(Assembly.GetAssembly(typeof(ActiveDirectoryImageList)).GetManifestResourceStream("ActiveDirectoryUILibrary.Images.Folder_Closed.bmp"));
        }

        /// <summary>
        /// Gets the image to use to denote a folder that is open
        /// </summary>
        public static Image GetFolderOpenImage()
        {
            return new Bitmap(Assembly.GetAssembly(typeof(ActiveDirectoryImageList)).GetManifestResourceStream("ActiveDirectoryUILibrary.Images.Folder_Open.bmp"));
        }

        /// <summary>
        /// Gets the image to use to denote a network
        /// </summary>
        public static Image GetNetworkImage()
        {
            return new Bitmap(Assembly.GetAssembly(typeof(ActiveDirectoryImageList)).GetManifestResourceStream("ActiveDirectoryUILibrary.Images.Network.bmp"));
        }

        /// <summary>
        /// Gets the image to use to denote a user
        /// </summary>
        public static Image GetUserImage()
        {
            return new Bitmap(Assembly.GetAssembly(typeof(ActiveDirectoryImageList)).GetManifestResourceStream("ActiveDirectoryUILibrary.Images.User.bmp"));
        }

        /// <summary>
        /// Gets the image to use to denote users
        /// </summary>
        public static Image GetUsersImage()
        {
            return new Bitmap(Assembly.GetAssembly(typeof(ActiveDirectoryImageList)).GetManifestResourceStream("ActiveDirectoryUILibrary.Images.Users.bmp"));
        }
    }
}
