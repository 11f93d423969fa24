// Stand-in for the Windows shell's COM shortcut object (IShellLink), which Mono lacks. It holds
// only what Options calls; Save writes a real shortcut in the Shell Link binary format (MS-SHLLINK).
using System;
using System.IO;
using System.Text;
namespace ShellLinkNS
{
    public class ShellLink : IDisposable
    {
        /// <summary>The shortcut's show command; edmNormal is SW_SHOWNORMAL.</summary>
        public enum LinkDisplayMode
        {
            edmNormal = 1
        }
        public string Target = string.Empty;
        public string WorkingDirectory = string.Empty;
        public string Description = string.Empty;
        public LinkDisplayMode DisplayMode = LinkDisplayMode.edmNormal;
        public void Save(string path)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                // ShellLinkHeader: size, CLSID, LinkFlags (HasName | HasRelativePath |
                // HasWorkingDir | IsUnicode), zeros up to ShowCommand at 0x3C, zeros to 0x4C.
                writer.Write(0x4C);
                writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                writer.Write(0x04 | 0x08 | 0x10 | 0x80);
                writer.Write(new byte[0x3C - 0x18]);
                writer.Write((int)DisplayMode);
                writer.Write(new byte[0x4C - 0x40]);

                // StringData: a 16-bit character count, then the UTF-16LE characters.
                foreach (string text in new string[] { Description, Target, WorkingDirectory })
                {
                    writer.Write((ushort)text.Length);
                    writer.Write(Encoding.Unicode.GetBytes(text));
                }
            }
        }
        public void Dispose()
        {
        }
    }
}
