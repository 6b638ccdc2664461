/*
 * Reads a whole text file into one string, either with a chosen encoding or with StreamReader's
 * default. The reader is closed in finally, so a failing read still releases the file, while
 * errors from opening or reading, such as a missing file, reach the caller.
 */
using System;
using System.IO;
using System.Text;

namespace Helpers
{
    public class FileHelper
    {
        public static String GetContent(String path,Encoding encoding)
        {
            String result = null;
            StreamReader textReader = null;
            try
            {
                textReader = new StreamReader(path, encoding);
                result = textReader.ReadToEnd();
            }
            finally 
            {
                if (textReader != null)
                    textReader.Close();
            }

            return result;

        }
        public static String GetContent(String path)
        {
            String result = null;
            StreamReader textReader = null;
            try
            {
                textReader = new StreamReader(path);
                result = textReader.ReadToEnd();
            }
            finally 
            {
                if (textReader != null)
                    textReader.Close();
            }

            return result;
        }
    }
}
