using general;
using System;
using System.IO;
using System.Text;

namespace csv_format
{
    class Program
    {
        /**
        * This program will read a plain text csv file and  
        * reformat the delimited text file in place.  Line
        * break characters inside double quotations are
        * replaced with the pipe (|) character.
        * 
        **/
        static void Main(string[] args)
        {

            // Logger appends "log\" straight onto this path, so the trailing backslash is
            // required; entries go to the log subfolder beside the executable.
            Logger logger = new Logger(Logger.getExecutablePath() + "\\", "csv-format", "csv-format.txt");
            logger.WriteLog(" ");
            logger.WriteLog("v" + logger.getVersion() + " csv-format.exe");

            if (args.Length == 0)
            {
                logger.WriteLog("Usage: csv-format.exe {file-path}");
            }
            else
            {
                // Only the first argument is used; any further arguments are ignored.
                FileInfo fi = new FileInfo(args[0]);

                if (fi.Exists)
                {
                    logger.WriteLog("Processing file: " + args[0]);

                    string file;
                    Encoding encoding;

                    try
                    {
                        // Read file in as Latin-1 unless it starts with a byte order mark, so every
                        // byte of a single-byte or UTF-8 file is written back unchanged.
                        StreamReader sr = new StreamReader(args[0], Encoding.GetEncoding(28591), true);
                        file = sr.ReadToEnd( );
                        encoding = sr.CurrentEncoding;
                        sr.Close( );
                    }
                    catch (Exception e)
                    {
                        logger.WriteLog("Error reading input file: " + e.Message);
                        // Returning here leaves the input file untouched when it cannot be read.
                        return;
                    } // end try/catch
                    
                    // Loop through file, convert EOL characters inside quotes
                    bool quotesMode = false;
                    char CR = Convert.ToChar(13);
                    char LF = Convert.ToChar(10);
                    char Quotes = Convert.ToChar(34);
                    StringBuilder sb = new StringBuilder();

                    // Loop through each character
                    for (int j = 0; j < file.Length; j++)
                    {
                        // read from arrary using subscripter
                        char character = file[j];

                        // A doubled quote inside a field ("") toggles twice and leaves the mode
                        // unchanged, so escaped quotes keep the field open. An unmatched quote
                        // keeps the mode on to the end of the file, so every later line break
                        // becomes a pipe.
                        if (character == Quotes) // is quote character
                        {
                            // toggle quote mode
                            if (quotesMode)
                                quotesMode = false;
                            else
                                quotesMode = true;

                            // add quotes to output
                            sb.Append(character);
                        }
                        else
                        {
                            // Line breaks outside quotes are copied as they are, because they
                            // separate records.
                            if( quotesMode ) { 
                                // A CR LF or LF CR pair becomes a single pipe, while two CRs in a
                                // row become two pipes. For example, "a\r\nb" becomes "a|b". The
                                // bounds check keeps the lookahead from reading past the last
                                // character.
                                if (character == CR)
                                {
                                    // convert existing /r to pipe
                                    sb.Append('|');

                                    // get lookahead character, make sure we're not operating on the last character,
                                    // and if we have the follow up character, just skip it.
                                    if( j < (file.Length - 1) )
                                        if (file[j+1] == LF)
                                            j++;
                                }
                                else if (character == LF)
                                {
                                    // convert /n to pipe, we've already taken care of the presence of
                                    // /r if it's already in place.  Here will will add the pipe for /n,
                                    // and inspect the proper value to see if we should also add the
                                    // pipe for /r.
                                    sb.Append('|');

                                    // get lookahead character, make sure we're not operating on the last character,
                                    // and if we have the follow up character, just skip it.
                                    if (j < (file.Length - 1))
                                        if (file[j + 1] == CR)
                                            j++;
                                }
                                else
                                {
                                    // output other characters
                                    sb.Append(character);
                                }
                            }
                            else
                            {
                                // output other characters
                                sb.Append(character);
                            }
                        }
                    }

                    // The whole result is built in memory before the file is opened, because
                    // opening with append false empties the file. If writing fails after that, the
                    // original text exists only in memory.
                    try
                    {
                        // write file
                        StreamWriter sw = new StreamWriter(args[0], false, encoding);
                        sw.Write(sb.ToString());
                        sw.Close();
                    }
                    catch (Exception e)
                    {
                        logger.WriteLog("Error rewriting file: " + e.Message);
                    }
                }
                else
                {
                    logger.WriteLog("File does not exist: " + args[0]);
                }
            }
        }
    }
}
