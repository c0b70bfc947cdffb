/*
 * Builds file trees under a temporary folder and checks FileHelper.CopyDirectory and
 * DeleteDirectory against them: the comma-separated folder and file lists that choose what to
 * copy, what to skip and what to keep, the overwrite rules, and a single file given as the source.
 */
using System.IO;
using CommManager;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// copy_file and delete_file: FileHelper.CopyDirectory and DeleteDirectory on trees the tests make.
    /// </summary>
    public class FileHelperTests : TempFolder
    {
        /// <summary>
        /// Writes a file with the given text under the test root, creating its folders first, and
        /// returns its full path.
        /// </summary>
        private string Make(string relative, string text = "x")
        {
            string path = Path.Combine(m_root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// With no argument these name the src and dst folders themselves, since Path.Combine skips
        /// an empty last part.
        /// </summary>
        private string Src(string relative = "") { return Path.Combine(m_root, "src", relative); }
        private string Dst(string relative = "") { return Path.Combine(m_root, "dst", relative); }

        /// <summary>
        /// Five files: two at the top, one each in bin and obj, and one in bin/deep, so the lists
        /// below have names at every level.
        /// </summary>
        private void MakeTree()
        {
            Make("src/a.txt", "a");
            Make("src/b.dll");
            Make("src/bin/c.txt");
            Make("src/obj/d.txt");
            Make("src/bin/deep/e.txt");
        }

        [Fact]
        public void CopyDirectory_WithNoLists_CopiesTheWholeTree()
        {
            MakeTree();
            // An older a.txt already in the target is overwritten when no lists are given, as the
            // first assert shows.
            Make("dst/a.txt", "old");

            FileHelper.CopyDirectory(Src(), Dst(), null, null, null, null);

            Assert.Equal("a", File.ReadAllText(Dst("a.txt")));
            Assert.True(File.Exists(Dst("b.dll")));
            Assert.True(File.Exists(Dst("bin/c.txt")));
            Assert.True(File.Exists(Dst("obj/d.txt")));
            Assert.True(File.Exists(Dst("bin/deep/e.txt")));
        }

        [Fact]
        public void CopyDirectory_CopyLists_TakeOnlyNamedFilesAndFolders()
        {
            MakeTree();

            // The third and fourth arguments list the folders and file patterns to copy: txt files
            // at the top and in bin and deep come over, while b.dll and the obj folder stay
            // behind.
            FileHelper.CopyDirectory(Src(), Dst(), "bin,deep", "*.txt", null, null);

            Assert.True(File.Exists(Dst("a.txt")));
            Assert.False(File.Exists(Dst("b.dll")));
            Assert.True(File.Exists(Dst("bin/c.txt")));
            Assert.True(File.Exists(Dst("bin/deep/e.txt")));
            Assert.False(Directory.Exists(Dst("obj")));
        }

        [Fact]
        public void CopyDirectory_NotCopyLists_SkipNamedAndLeaveExistingTargets()
        {
            MakeTree();
            Make("src/bin/f.dll");
            Make("dst/a.txt", "old");

            // The skip lists win over the copy lists: obj and *.dll are named in both and nothing
            // of them is copied, and the existing a.txt keeps its "old" text.
            FileHelper.CopyDirectory(Src(), Dst(), "bin,obj", "*.txt,*.dll", "obj", "*.dll");

            Assert.Equal("old", File.ReadAllText(Dst("a.txt")));
            Assert.False(File.Exists(Dst("b.dll")));
            Assert.True(File.Exists(Dst("bin/c.txt")));
            Assert.False(File.Exists(Dst("bin/f.dll")));
            Assert.False(Directory.Exists(Dst("obj")));
        }

        [Fact]
        public void CopyDirectory_NotCopyListsAlone_CopyAllButTheNamed()
        {
            MakeTree();
            Make("src/README");

            // Skip lists alone copy everything else, even README, which has no extension and
            // matches no pattern.
            FileHelper.CopyDirectory(Src(), Dst(), null, null, "obj", "*.dll");

            Assert.True(File.Exists(Dst("a.txt")));
            Assert.True(File.Exists(Dst("README")));
            Assert.False(File.Exists(Dst("b.dll")));
            Assert.True(File.Exists(Dst("bin/deep/e.txt")));
            Assert.False(Directory.Exists(Dst("obj")));
        }

        [Fact]
        public void CopyDirectory_FileSource_IsCopiedIntoTheSaveFolder()
        {
            string file = Make("src/CommManager.xml", "<x/>");

            // A file given as the source lands inside the save folder under its own name, with the
            // folder created.
            FileHelper.CopyDirectory(file, Dst("Backup"), null, null, null, null);

            Assert.Equal("<x/>", File.ReadAllText(Dst("Backup/CommManager.xml")));
        }

        [Fact]
        public void DeleteDirectory_WithNoLists_RemovesTheWholeTree()
        {
            MakeTree();
            // A read-only file must not stop the whole tree from being removed.
            File.SetAttributes(Src("a.txt"), FileAttributes.ReadOnly);

            FileHelper.DeleteDirectory(Src(), null, null);

            Assert.False(Directory.Exists(Src()));
        }

        [Fact]
        public void DeleteDirectory_KeptFilesAndFolders_KeepTheirParents()
        {
            MakeTree();

            // The obj folder and files matching *.dll or e.txt survive; bin/deep stays because it
            // holds e.txt, while c.txt beside it goes.
            FileHelper.DeleteDirectory(Src(), "obj", "*.dll,e.txt");

            Assert.False(File.Exists(Src("a.txt")));
            Assert.True(File.Exists(Src("b.dll")));
            Assert.True(File.Exists(Src("obj/d.txt")));
            Assert.False(File.Exists(Src("bin/c.txt")));
            Assert.True(File.Exists(Src("bin/deep/e.txt")));
        }

        [Fact]
        public void DeleteDirectory_FileSource_DeletesTheFileAlone()
        {
            MakeTree();

            // With a file path only that file is touched, and it is deleted even though its name
            // is in the keep list.
            FileHelper.DeleteDirectory(Src("a.txt"), null, "a.txt");

            Assert.False(File.Exists(Src("a.txt")));
            Assert.True(File.Exists(Src("b.dll")));
        }
    }
}
