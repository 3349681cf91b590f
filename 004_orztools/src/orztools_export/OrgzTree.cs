/*
 * Writes one organization, loaded through the WebSDK Organization object, to a UTF-8 CSV in the
 * four-column layout the import and update tools read: account, slash-joined team path, member
 * name, title. Export walks the top-level parts, TraversePart builds each part's path and recurses
 * depth first, and TraverseMember writes one row per member of that part through WriteField.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.IO;

using orztools;

namespace orztools_export
{
    class OrgzTreeMemberNode
    {
        public OrgzTreeMemberNode(string account, Guid duId, string displayName, Guid ortId)
        {
            Account = account;
            DuID = duId;
            DisplayName = displayName;
            OrtID = ortId;
        }

        public string Account { get; set; }
        public Guid DuID { get; set; }
        public string DisplayName { get; set; }
        public Guid OrtID { get; set; }
    }

    class OrgzTreePartNode
    {
        public OrgzTreePartNode(string displayName)
        {
            OrzID = Guid.Empty;
            DisplayName = displayName;
            Parent = null;
            SubParts = new List<OrgzTreePartNode>();
            Members = new List<OrgzTreeMemberNode>();
        }

        public Guid OrzID { get; set; }
        public string DisplayName { get; set; }
        public OrgzTreePartNode Parent { get; set; }
        public List<OrgzTreePartNode> SubParts { get; set; }
        public List<OrgzTreeMemberNode> Members { get; set; }
    }

    class OrgzTree
    {
        Guid _dmId = Guid.Empty;
        Guid _orId = Guid.Empty;
        OrgzTreePartNode _rootNode = new OrgzTreePartNode("[ROOT]");

        public OrgzTree(Guid dmId, Guid orId)
        {
            _dmId = dmId;
            _orId = orId;
        }

        public void Export(string csvFile)
        {
            TORVINIA.MailCarrier.WebSDK.Contact.Organization org =
                new TORVINIA.MailCarrier.WebSDK.Contact.Organization(_orId);
            org.Load(true);

            // The append flag is false, so an existing file is overwritten.
            using (StreamWriter sw = new StreamWriter(csvFile, false, Encoding.UTF8))
            {
                foreach (TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart part in org.Parts)
                {
                    TraversePart(part, "", sw);
                }

                Console.WriteLine("Completed");
            }
        }

        void TraversePart(TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart curPart,
            string parentPath, StreamWriter sw)
        {
            // Top-level parts use their bare name and nested ones are joined with '/', so part
            // East under Sales gives Sales/East, the form import splits on.
            string path = parentPath == "" ? curPart.Name :
                string.Format("{0}/{1}", parentPath, curPart.Name);

            TraverseMember(curPart, path, sw);

            foreach (TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart subPart in curPart.Parts)
            {
                TraversePart(subPart, path, sw);
            }
        }

        void TraverseMember(TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart curPart,
            string curPath, StreamWriter sw)
        {
            foreach (TORVINIA.MailCarrier.WebSDK.Contact.OrganizationMember member in curPart.Members)
            {
                // Group entries are skipped, so only member rows are written.
                if (member.OrgzType != TORVINIA.MailCarrier.StgBase.Mcsp.OrgzNodeType.OrganizationGroup)
                {
                    WriteField(sw, member.MemberAccount, true);
                    WriteField(sw, curPath, true);
                    WriteField(sw, member.Name, true);
                    WriteField(sw, member.Title, false);
                    sw.WriteLine();
                }
            }
        }

        void WriteField(StreamWriter sw, string value, bool delimeter)
        {
            // CSV quoting: a field holding a comma, newline or double quote is wrapped in quotes
            // and inner quotes are doubled, so He said "hi" is written as "He said ""hi""".
            bool blSpecial = (value.IndexOf('\"') >= 0);
            
            if (value.IndexOf(',') >= 0 || value.IndexOf('\n') >= 0 || blSpecial)
            {
                if (blSpecial)
                    value = value.Replace("\"", "\"\"");

                sw.Write("\"" + value + "\"");
            }
            else
                sw.Write(value);

            // Every field but the last is followed by a comma; TraverseMember ends the row with
            // WriteLine.
            if (delimeter)
                sw.Write(",");
        }
    }
}
