/*
 * Runs one of several maintenance tools from the command line, chosen by the first argument. A
 * single pass over the arguments fills a set of locals: argument zero is the command, known flags
 * either set a boolean or take the next argument as their value, and any other argument becomes
 * one free-form string. A second switch then builds the matching tool object and calls it with the
 * values it needs. When no arguments are given, or the command is unknown, only the usage printer
 * runs.
 */
using System;

namespace etctools
{
    class Program
    {
        static void Main(string[] args)
        {
            // Without at least one argument there is no command to run, so the method stops after
            // printing usage.
            if (args.Length < 1)
            {
                PrintUsage();
                return;
            }

            // Options that are not given stay as empty strings or false, and the tools receive
            // those defaults as they are.
            String sCmd = "";
            String sPath = "";
            String sAccounts = "";
            String sUser = "";
            String sPass = "";
            String sLog = "";
            String sString = "";
            bool bIgnoreError = false;
            bool bForceMake = false;

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];

                // Argument zero is always taken as the command, even if it looks like a flag, so
                // it is never matched against the option names.
                if (i == 0)
                {
                    sCmd = arg;
                    continue;
                }

                // Option names match in any letter case, such as -Folder or -FOLDER, but the
                // command is compared exactly as typed in the second switch.
                switch (arg.ToLower())
                {
                    case "-folder":
                        // The pre-increment reads the following argument as the value and also
                        // moves the loop past it, so that value is not parsed again as an option.
                        sPath = args[++i];
                        break;
                    case "-accounts":
                        sAccounts = args[++i];
                        break;
                    case "-user":
                        sUser = args[++i];
                        break;
                    case "-passwd":
                        sPass = args[++i];
                        break;
                    case "-log":
                        sLog = args[++i];
                        break;
                    case "-ignore":
                        bIgnoreError = true;
                        break;
                    case "-force":
                        bForceMake = true;
                        break;
                    default:
                        // Each unrecognised argument overwrites the previous one, so only the last
                        // survives: "createhash a b" hashes "b".
                        sString = arg;
                        break;
                }
            }

            switch (sCmd)
            {
                case "apvextr":
                    // Without -folder this command does nothing and prints no usage.
                    if (sPath != "")
                    {
                        ApprovalExtract obj = new ApprovalExtract(sPath);
                        obj.Extract();
                    }
                    break;
                case "copymailbox":
                    {
                        // Each case has its own braces so every branch can declare a local named
                        // obj without a clash.
                        CopyUsersMailbox obj = new CopyUsersMailbox();
                        obj.Do(sAccounts, sString);
                    }
                    break;
                case "stgsync":
                    {
                        StorageSync obj = new StorageSync(sUser, sPass);
                        // The credentials go to the constructor, while the folder, free string,
                        // ignore flag and log path go to the sync call.
                        obj.DoSync(sPath, sString, bIgnoreError, sLog);
                    }
                    break;
                case "makepem":
                    {
                        MakePem obj = new MakePem();
                        // The -force flag reaches only this command.
                        obj.Make(bForceMake, sString);
                    }
                    break;
                case "encpassword":
                    {
                        PasswordEnc obj = new PasswordEnc();
                        obj.Encrypt();
                    }
                    break;
                case "decpassword":
                    {
                        PasswordEnc obj = new PasswordEnc();
                        obj.Decrypt();
                    }
                    break;
                case "encextpop3":
                    {
                        PasswordEnc obj = new PasswordEnc();
                        obj.EncryptExtPop3();
                    }
                    break;
                case "decextpop3":
                    {
                        PasswordEnc obj = new PasswordEnc();
                        obj.DecryptExtPop3();
                    }
                    break;
                case "createhash":
                    {
                        PasswordHash obj = new PasswordHash();
                        obj.CreateHash(sString);
                    }
                    break;
                case "viewpassword":
                    {
                        PasswordEnc obj = new PasswordEnc();
                        obj.ViewDecrypt();
                    }
                    break;
                case "hashpassword":
                    {
                        PasswordHash obj = new PasswordHash();
                        obj.DoHash();
                    }
                    break;
                case "backuppassword":
                    {
                        PasswordBackup obj = new PasswordBackup();
                        obj.DoBackup(sString);
                    }
                    break;
                case "restorepassword":
                    {
                        PasswordRestore obj = new PasswordRestore();
                        obj.DoRestore(sString);
                    }
                    break;
                case "getfileboxpath":
                    {
                        FileboxDownload obj = new FileboxDownload();
                        // The result of GetFilePath is printed after a fixed label.
                        Console.WriteLine("Filebox Path: " + obj.GetFilePath(sString));
                    }
                    break;
                case "decblowfishpwd":
                    {
                        PasswordEnc obj = new PasswordEnc();
                        // Unlike decpassword, this calls the Decrypt overload that takes the free
                        // string and prints the value it returns.
                        Console.WriteLine("Decrypted: " + obj.Decrypt(sString));
                    }
                    break;
                case "msghash":
                    {
                        // The free string must be in a format the Guid constructor accepts;
                        // otherwise it throws FormatException before any hash is computed.
                        Console.WriteLine("Message Hash value: " + TORVINIA.MailCarrier.StgBase.McspUtil.GetHashValueFromGuid(new Guid(sString)));
                    }
                    break;
                case "buildboardsearchtext":
                    {
                        Board obj = new Board();
                        obj.Do();
                    }
                    break;
                case "netver":
                    {
                        NetVersion obj = new NetVersion();
                        obj.PrintVersion();
                    }
                    break;
                default:
                    // An unknown command, including any difference in letter case, lands here.
                    PrintUsage();
                    break;
            }
        }

        static void PrintUsage()
        {
            // Writes one empty line; it is used both when no arguments are given and when the
            // command is not recognised.
            Console.WriteLine("");
        }
    }
}
