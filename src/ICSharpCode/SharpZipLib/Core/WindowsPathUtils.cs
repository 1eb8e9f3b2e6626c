namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// WindowsPathUtils provides simple utilities for handling windows paths.
	/// </summary>
	abstract public class WindowsPathUtils
	{
		internal WindowsPathUtils()
		{
		}

		/// <summary>
		/// Remove any path root present in the path
		/// </summary>
		/// <param name="path">A <see cref="string"/> containing path information.</param>
		/// <returns>The path with the root removed if it was present; path otherwise.</returns>
		public static string DropPathRoot(string path)
		{
			string result = path;

			// A null or empty path comes back unchanged. So does a path with a single leading
			// slash, such as "\dir\f".
			if (path != null && path.Length > 0) {
				if ( path[0] == '\\' || path[0] == '/' ) {
					// UNC name ?
					if (path.Length > 1 && (path[1] == '\\' || path[1] == '/')) {
						// Strip UNC prefix as well as host name/ip address
						int dropIndex = 2;

						// The scan stops at the second separator after the leading pair.
						// "\\server\share\dir\f.txt" gives "dir\f.txt", and "\\server\share" gives
						// "".
						int slashCount = 2;
						while (dropIndex < path.Length) {
							if (path[dropIndex] == '\\' || path[dropIndex] == '/') {
								if (--slashCount <= 0) {
									break;
								}
							}
							dropIndex += 1;
						}
						dropIndex += 1;

						if (dropIndex < path.Length) {
							result = path.Substring(dropIndex);
						} else {
							result = "";
						}
					}
				} else if (path.Length > 1 && path[1] == ':') {
					// Dos style
					int dropIndex = 2;
					// "C:\x" drops three characters and "C:x" drops two, so both give "x".
					if (path.Length > 2) {
						if (path[2] == '\\' || path[2] == '/') {
							dropIndex = 3;
						}
					}
					result = result.Remove(0, dropIndex);
				}
			}
			return result;
		}
	}
}
