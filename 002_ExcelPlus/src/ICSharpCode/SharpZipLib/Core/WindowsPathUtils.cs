using System.IO;

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// WindowsPathUtils provides simple utilities for handling windows paths.
	/// </summary>
	public abstract class WindowsPathUtils
	{
		internal WindowsPathUtils()
		{			
		}
		
        /// <summary>
        /// Remove any path root present in the path
        /// </summary>
        /// <param name="path">A <see cref="string"/> containing path information.</param>
        /// <returns>The path with the root removed if it was present.</returns>
        /// <remarks>Unlike the <see cref="System.IO.Path"></see> class the routine makes no
        /// special checks for invalid char sequences or the like.</remarks>
        public static string DropPathRoot(string path)
        {
            string result = path;
            // Null and empty input are returned as is.
            if (path != null && path.Length > 0) {
                const char Separator1 = '\\';
                const char Separator2 = '/';
                const char Colon = ':';
                if (path[0] == Separator1 || path[0] == Separator2) {
                    // A double leading separator marks a UNC root. The server and share segments
                    // are skipped.
                    if (path.Length > 1 && (path[1] == Separator1 || path[1] == Separator2)) {
                        int slashCount = 2;
                        int index = 2;
                        // Because of short-circuit evaluation, slashCount is decremented only on a
                        // separator. The loop stops at the second separator after the leading
                        // pair.
                        while (index < path.Length && (((path[index] != Separator1) && (path[index] != Separator2)) || ((--slashCount) > 0))) {
                            index += 1;
                        }
                        // Steps past that separator. If nothing follows it, the whole path was
                        // root and the result is empty.
                        index += 1;
                        if (index < path.Length) {
                            result = path.Substring(index);
                        } else {
                            result = "";
                        }
                    }
                } else if (path.Length > 1 && path[1] == Colon) {
                    int len = 2;
                    if (path.Length > 2) {
                        if (path[2] == Separator1 || path[2] == Separator2) {
                            len = 3;
                        }
                    }
                    result = result.Remove(0, len);
                }
            }
            return result;
        }        
	}
}
