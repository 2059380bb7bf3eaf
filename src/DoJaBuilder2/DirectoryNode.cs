/*
 * A folder tree node that records whether its children's sub-folders have been loaded, so that
 * expanding it fills them only once.
 */
using System.Windows.Forms;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// Summary description for DirectoryNode.
	/// </summary>
	public class DirectoryNode : TreeNode
	{
		private bool subDirectoriesAdded = false;

		public bool IsSubDirectoriesAdded
		{
			get{return subDirectoriesAdded;}
			set{subDirectoriesAdded = value;}
		}

		public DirectoryNode(string text) : base(text)
		{
		}
	}
}
