/*
 * Checks that ActiveDirectoryImageList hands out one shared ImageList of five 16×16 images. Each
 * standalone getter must return the same picture that sits at its ImageListIndex slot. Pixels are
 * compared at the centre point (8, 8), since the listed image and the getter's image are separate
 * Bitmap objects.
 */
using System.Drawing;
using System.Windows.Forms;
using ActiveDirectoryUILibrary;
using Xunit;

namespace SecurityTests
{
	public class ImageListTests
	{
		[Fact]
		public void OneSharedListHoldsEachImageAtItsIndex()
		{
			ImageList List = ActiveDirectoryImageList.GetImageList();
			// Assert.Same requires reference identity, so a second call must not build a new list.
			Assert.Same(List, ActiveDirectoryImageList.GetImageList());
			Assert.Equal(5, List.Images.Count);

			Image[] Images = new Image[] { ActiveDirectoryImageList.GetNetworkImage(), ActiveDirectoryImageList.GetFolderClosedImage(),
				ActiveDirectoryImageList.GetFolderOpenImage(), ActiveDirectoryImageList.GetUserImage(), ActiveDirectoryImageList.GetUsersImage() };
			int[] Indices = new int[] { ActiveDirectoryImageList.ImageListIndex.Network, ActiveDirectoryImageList.ImageListIndex.FolderClosed,
				ActiveDirectoryImageList.ImageListIndex.FolderOpen, ActiveDirectoryImageList.ImageListIndex.User, ActiveDirectoryImageList.ImageListIndex.Users };
			for (int i = 0; i < Images.Length; i++)
			{
				Assert.Equal(new Size(16, 16), Images[i].Size);
				Color Expected = ((Bitmap)Images[i]).GetPixel(8, 8);
				Color Listed = ((Bitmap)List.Images[Indices[i]]).GetPixel(8, 8);
				// ToArgb compares only the packed colour, whereas Color equality would also
				// compare whether the colour is named.
				Assert.Equal(Expected.ToArgb(), Listed.ToArgb());
			}
		}
	}
}
