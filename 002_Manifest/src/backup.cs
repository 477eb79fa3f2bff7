/*
 * Reads a list file of '#' directives and runs them in order to back up and replace files, with
 * simple conditional blocks and sections. Main takes key=value arguments and loads the whole list
 * file into one string. It then alternates getCommand, which consumes text from the front of that
 * string and returns a Command, with executeCommand, which dispatches on the Command's directive,
 * until a #EOF command has been executed. Static state carries across those calls: currentState
 * decides whether #GET and #EXISTS take effect, ifblock stacks the states saved by #IF, and
 * uninstall is recreated at each #SECTION to record the files that were moved aside. getFile
 * parses a '|'-separated parameter list, decides by version, date or size whether a file must be
 * replaced, and moves the existing copy into a backup folder first.
 */
using System;
using System.Collections.Generic;
using Library;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
namespace Manifest
{
    /// <summary>
    /// Manifest is a batch process file backup which ensures that the process of editing a batch of files is fault tolerant.
    /// </summary>
    class backup
    {
        /// <summary>
        /// The order here must match the directives array, because Command maps a name to the enum
        /// value at the same index, so "#GET" at index 2 becomes Get. executeCommand has no case
        /// for Exec, Nexists or Unknown, so those directives have no effect.
        /// </summary>
        public enum Directives { Unknown, Section, Get, If, Endif, Exists, Exec, Nexists, EOF };
        public static string[] directives = { "#UNKNOWN", "#SECTION", "#GET", "#IF", "#ENDIF", "#EXISTS", "#EXEC", "#NEXISTS", "#EOF" };
        /// <summary>
        /// Only uppercase letters are listed, but getCommand tests the upper-cased data, so "#get"
        /// is still read as "#GET".
        /// </summary>
        private static string legalDirectivechars =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private static string section = "";
        /// <summary>
        /// Starts true so that directives outside any #IF block run.
        /// </summary>
        private static bool currentState = true;

        public class Command
        {
            public string command;
            public string parameters;
            public Directives directive = Directives.Unknown;
            public Command()
            {
                command = "#UNKNOWN";
                parameters = "";

            }
            /// <summary>
            /// When the upper-cased name matches no entry in directives, directive keeps its
            /// default of Unknown.
            /// </summary>
            public Command(string _command, string _parameters)
            {
                command = _command.ToUpper();
                parameters = _parameters;
                for (int i = 0; i < directives.Length; i++)
                    if (command.ToUpper() == directives[i])
                    {
                        directive = (Directives)i;
                        return;
                    }
            }
        }

        private static Logger logger;
        private static string list, web, source, target, path;
        /// <summary>
        /// Keys are file names and values are the full paths they were moved from. The map is
        /// created only by #SECTION, so the backup step in getFile needs a #SECTION earlier in the
        /// list.
        /// </summary>
        private static Dictionary<string, string> uninstall;
        /// <summary>
        /// Each entry is the value currentState had when an #IF was read.
        /// </summary>
        static Stack<bool> ifblock;
        private static void Main(string[] args)
        {
            path = Logger.getExecutablePath();
            logger = new Logger("Manifest", "manifest.log", Logger.getExecutablePath());
            ifblock = new Stack<bool>();
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments that do not split into exactly two parts on '=' are ignored, as are
                // unknown keys. Keys are case-insensitive, and values are kept as given.
                string[] s = args[i].Split('=');
                if (s.Length == 2)
                    switch (s[0].ToLower())
                    {
                        case "list":
                            list = s[1];
                            break;
                        case "web":
                            web = s[1];
                            break;
                        case "source":
                            source = s[1];
                            break;
                        case "target":
                            target = s[1];
                            break;
                        case "path":
                            path = s[1];
                            if (!path.EndsWith("\\")) path = path + "\\";
                            logger.filepath = path;
                            break;
                    }
            }

            // With no list= argument, list is null and File.Exists returns false, so that case is
            // logged here too.
            if (!File.Exists(list))
            {
                logger.WriteLog("list file [" + list + "] does not exist", -100, 0, false);
                return;
            }
            StreamReader sr = null;
            try { sr = new StreamReader(File.Open(list, FileMode.Open)); }
            catch (Exception e)
            {
                logger.WriteLog("Error opening manifest file " + e.Message, -101, 0, false);
                return;
            }
            string data = sr.ReadToEnd();
            sr.Close();
            // The first command runs before the loop. The loop ends after #EOF has been passed to
            // executeCommand, which does nothing with it.
            Command cmd = getCommand(ref data);
            executeCommand(cmd);
            while (cmd.command != "#EOF")
            {
                cmd = getCommand(ref data);
                executeCommand(cmd);

            }
        }



        public static void executeCommand(Command command)
        {

            switch (command.directive)

            {

                case backup.Directives.Section:

                    section = command.parameters;

                    // Each new section discards the map of the previous section.
                    uninstall = new Dictionary<string, string>();

                    break;

                case backup.Directives.Endif:

                    if (ifblock.Count == 0)

                        logger.WriteLog("Error #ENDIF without matching #IF", -3, 0, false);

                    else

                    {

                        // Example: the state is true, #IF pushes true, #EXISTS of a missing file
                        // sets false and #GET is skipped; #ENDIF then pops, the stack is empty,
                        // and currentState returns to true.
                        ifblock.Pop();

                        if (ifblock.Count > 0)

                            currentState = ifblock.Peek();

                        else

                            currentState = true;

                    }

                    break;

                case Directives.EOF:

                    break;

                case backup.Directives.If:

                    // #IF only saves the current state; the condition itself is set by a following
                    // #EXISTS.
                    ifblock.Push(currentState);

                    break;

                case backup.Directives.Get:

                    if (currentState) getFile(command.parameters);

                    break;

                case backup.Directives.Exists:

                    // When currentState is already false, #EXISTS leaves it false, so a skipped
                    // block stays skipped.
                    if (currentState)

                        if (File.Exists(command.parameters)) currentState = true;

                        else currentState = false;

                    break;





            }

        }

        public static void getFile(string parameter)
        {
            string version = "";

            string filename = "";
            // 1970-01-01 serves as the "no min-date given" value that is compared against further
            // down.
            DateTime mindate = new DateTime(1970, 1, 1);
            string sourcepath = "";
            string storagepath = "";
            long size = 0;
            bool elevateService = false;

            string[] parameters = parameter.Split('|');
            foreach (string element in parameters)
            {
                string[] e = element.Split('=');
                switch (e[0])
                {
                    case "version":
                        if (e.Length == 2)
                            version = e[1];
                        break;
                    case "file":
                        if (e.Length == 2)
                            filename = e[1];
                        break;
                    case "min-date":
                        // If parsing fails, TryParse sets mindate to DateTime.MinValue. That no
                        // longer equals the 1970 value, so the date branch runs, but MinValue is
                        // never later than a write time.
                        if (e.Length == 2)
                            if (!DateTime.TryParse(e[1], out mindate))
                                logger.WriteLog("Cannot parse date " + e[1], -4, 0, false);
                        break;
                    case "folder":
                        if (e.Length == 2)
                            sourcepath = e[1];
                        break;
                    case "storage":
                        if (e.Length == 2)
                            storagepath = e[1];
                        break;
                    case "size":
                        if (e.Length == 2)
                            if (!long.TryParse(e[1], out size))
                                logger.WriteLog("Cannot parse number " + e[1], -5, 0, false);
                        break;
                    case "service":
                        if (e.Length == 2)
                            if (e[1].ToLower() == "true" || e[1].ToLower() == "yes") elevateService = true;

                        break;
                }
            }

            //test for file version, date or size

            bool exists = true;
            bool replaceFile = false;
            string fileSource = filename;
            // The folder gets a trailing backslash. Without a folder, the file name is resolved
            // against the working directory.
            if (sourcepath != "")
            {
                if (!sourcepath.EndsWith("\\"))
                    sourcepath = sourcepath + "\\";
                fileSource = sourcepath + filename;
            }
            if (File.Exists(fileSource))
            {
                // Only one criterion is tested: a version takes precedence, then min-date, then
                // size. A version given together with a size ignores the size.
                if (version != "")
                {
                    logger.WriteLog("file version required: " + version + " File actual version " + FileVersionInfo.GetVersionInfo(fileSource).FileVersion);
                    if (FileVersionInfo.GetVersionInfo(fileSource).FileVersion != version)
                        replaceFile = true;

                }
                else if (mindate != DateTime.Parse("1970-01-01"))
                {
                    logger.WriteLog("file datetime required: " + mindate.ToShortDateString() + " actual datetime: " + File.GetLastWriteTime(fileSource).ToShortDateString());
                    // The file is replaced when its last write time is earlier than min-date.
                    if (mindate > File.GetLastWriteTime(fileSource))
                        replaceFile = true;
                }
                else if (size != 0)
                {
                    FileInfo f = new FileInfo(fileSource);
                    logger.WriteLog("File size required: " + size.ToString() + " actual size: " + f.Length.ToString());
                    if (f.Length != size) replaceFile = true;
                }
            }
            else
            {
                // A missing file has nothing to back up but is still marked for replacement.
                exists = false;
                replaceFile = true;
            }
            // backup file if required
            if (exists && replaceFile)
            {
                // The backup folder is relative to the current working directory, not to path.
                if (!Directory.Exists(".\\backup"))
                    Directory.CreateDirectory(".\\backup");
                // An older backup is deleted first because File.Move throws when the destination
                // already exists.
                if (File.Exists(".\\backup\\" + filename))
                    File.Delete(".\\backup\\" + filename);
                File.Move(fileSource, ".\\backup\\" + filename);
                // Dictionary.Add throws if the same file name is backed up twice within one
                // section.
                uninstall.Add(filename, fileSource);
            }
            //upgrade file if required
            if (replaceFile)
            {
                // The replacement step builds an ftp client for storagepath with anonymous
                // credentials.
                Library.ftp f = new Library.ftp(storagepath, "anonymous", "anonymous@backup.example");

            }
        }

        public static Command getCommand(ref string data)
        {
            //find a match in the directive list
            int start = data.IndexOf('#');
            // With no '#' left, #EOF is returned, which ends the loop in Main.
            if (start == -1) return new Command("#EOF", "");

            int index = start + 1;

            // Directive names are matched case-insensitively and end at the first character
            // outside A–Z, or at the end of the data.
            while (index < data.Length && legalDirectivechars.IndexOf(data.ToUpper()[index]) != -1)
                index++;
            string command = data.Substring(start, index - start);
            // Only the directive name is consumed here. The parameter text stays in data, and the
            // next call searches for '#' starting just after the name.
            data = data.Substring(index);

            // The '(' may be anywhere in the remaining text, not only directly after the name.
            start = data.IndexOf('(');
            if (start == -1)
            {
                logger.WriteLog("Command " + command + " has no parameters ", -1, 0, false);
                return new Command(); //unknown command
            }
            // brackets counts nesting depth and reaches -1 at the ')' that closes the opening '('.
            int brackets = 0;
            index = start + 1;
            while (brackets != -1)
            {
                if (index == data.Length)
                {
                    logger.WriteLog("Command " + command + " parameter is not completed properly ");
                    // An unbalanced parameter ends processing by returning #EOF to Main.
                    return new Command("#EOF", "");
                }
                if (data[index] == '(')
                    brackets++;
                else if (data[index] == ')')
                    brackets--;
                index++;
            }
            // Example: for data "(a(b))x", start is 0 and the loop ends with index 6, so
            // Substring(1, 4) yields "a(b)".
            string parameter = data.Substring(start + 1, index - start - 2);

            return new Command(command, parameter);



        }


    }
}
