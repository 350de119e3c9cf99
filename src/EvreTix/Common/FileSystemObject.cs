/*
 * Checks for and creates directories through System.IO; both methods act on directories whatever
 * FsoMethod is passed.
 */
using System.IO;

namespace EvreTix.Common
{
    public enum FsoMethod
    {
        Folder
    }

    public static class FileSystemObject
    {
        public static bool IsExist(string path, FsoMethod method)
        {
            return Directory.Exists(path);
        }

        public static void Create(string path, FsoMethod method)
        {
            Directory.CreateDirectory(path);
        }
    }
}
