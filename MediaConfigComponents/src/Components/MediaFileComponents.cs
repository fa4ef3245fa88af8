/*
 * Re-encodes tag text and detects a text file's encoding from its byte order mark. The static
 * constructor registers the code-page provider, which Encoding.GetEncoding(1251) needs on .NET
 * Core and later.
 */
using System.IO;
using System.Text;

namespace MediaConfigComponents.Components;

public class MediaFileComponents
{
    static MediaFileComponents()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    public static string Encode(string source)
    {
        // The string is written as code page 1251 bytes, and those bytes are read back as UTF-8.
        byte[] bytes = Encoding.GetEncoding(1251).GetBytes(source);
        return Encoding.UTF8.GetString(bytes);
    }

    public static Encoding GetEncoding(string filename)
    {
        var bom = new byte[4];
        using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read))
        {
            // A file shorter than four bytes leaves the unread bytes at zero.
            file.Read(bom, 0, 4);
        }

        // Analyze the BOM
        if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76) 
        {
            return Encoding.UTF7;
        }

        if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) 
        {
            return Encoding.UTF8;
        }

        // This check must come before the two-byte FF FE test, because UTF-32LE begins with the
        // same two bytes.
        if (bom[0] == 0xff && bom[1] == 0xfe && bom[2] == 0 && bom[3] == 0) //UTF-32LE
        { 
            return Encoding.UTF32; 
        } 

        if (bom[0] == 0xff && bom[1] == 0xfe) 
        {
            return Encoding.Unicode; //UTF-16LE
        }

        if (bom[0] == 0xfe && bom[1] == 0xff) 
        {
            return Encoding.BigEndianUnicode; //UTF-16BE 
        }

        if (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff)
        {
            return new UTF32Encoding(true, true); //UTF-32BE
        }

        // Without a recognised byte order mark the text is taken as UTF-8.
        return Encoding.UTF8;
    }
}
