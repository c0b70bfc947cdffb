using System;
using System.IO;

namespace CommManager.Tests
{
    /// <summary>
    /// A folder of the test's own under the system's temporary folder, removed afterwards.
    /// </summary>
    public abstract class TempFolder : IDisposable
    {
        protected readonly string m_root = Path.Combine(Path.GetTempPath(), "cm_test_" + Guid.NewGuid().ToString("N"));

        protected TempFolder()
        {
            Directory.CreateDirectory(m_root);
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }
    }
}
