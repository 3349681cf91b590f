/*
 * Replaces an organization's whole structure with a CSV list in two phases. Import first resolves
 * every row against the domain's accounts and the organization's titles and places it in an
 * in-memory tree, with FindPartNode creating team nodes from the slash-separated path as needed.
 * An invalid row stops the run before the database is touched. Only when every row passes are the
 * existing items deleted, and Traverse then writes the tree depth first, each part before its
 * members and sub-parts so their parent id is known.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using orztools;

namespace orztools_import
{
    class OrgzTreeMemberNode
    {
        public OrgzTreeMemberNode(string account, Guid duId, string displayName, string titleName,
            Guid ortId)
        {
            Account = account;
            DuID = duId;
            DisplayName = displayName;
            TitleName = titleName;
            OrtID = ortId;
        }

        public string Account { get; set; }
        public Guid DuID { get; set; }
        public string DisplayName { get; set; }
        public string TitleName { get; set; }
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

        /// <summary>
        /// Matches by du_id within this part only, so a user listed under two different teams is
        /// added to both.
        /// </summary>
        public bool ExistMember(Guid duId)
        {
            return Members.Exists(delegate(OrgzTreeMemberNode x) { return x.DuID == duId; });
        }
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

        public bool Import(CsvMemberItemList list, bool ignoreNoAccount)
        {
            bool blSuccess = true;

            // Both lookup tables are loaded once, before the loop, so each row is resolved from
            // memory.
            orztools_db.McDomainUser du = new orztools_db.McDomainUser(OrzTools.ConnString, _dmId);
            orztools_db.McOrgzTitle ot = new orztools_db.McOrgzTitle(OrzTools.ConnString, _orId);

            foreach (CsvMemberItem item in list)
            {
                Guid duId = du.GetDuId(item.Account);
                if (duId != Guid.Empty)
                {
                    // Empty segments are dropped, so Sales//East/ becomes Sales and East, while a
                    // value of only slashes gives no names and is rejected.
                    string[] partNames = item.Teams.Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
                    if (partNames.Length == 0)
                    {
                        Console.Error.WriteLine("ERR: Invalid team name of account '{0}'", item.Account);
                        blSuccess = false;
                        break;
                    }

                    OrgzTreePartNode part = FindPartNode(partNames);
                    // A repeated row for the same user and team is skipped without a message.
                    if (part.ExistMember(duId))
                        continue;

                    // The title id is resolved here and a title that is not found gives
                    // Guid.Empty, stored later as no title; TitleName keeps the text for the
                    // console listing.
                    OrgzTreeMemberNode member = new OrgzTreeMemberNode(item.Account,
                        duId, item.DisplayName, item.Title, ot.GetTitleId(item.Title));
                    part.Members.Add(member);
                }
                else // duId == Guid.Empty
                {
                    // With ignoreNoAccount the row is reported and skipped; otherwise the loop
                    // stops and nothing is written.
                    if (ignoreNoAccount)
                        Console.Error.WriteLine("ERR: Cannot find account '{0}'", item.Account);
                    else
                    {
                        Console.Error.WriteLine("ERR: Cannot find account '{0}'", item.Account);
                        blSuccess = false;
                        break;
                    }
                }
            }

            if (blSuccess)
            {
                // OrganizationDeleteAll reports a database error itself and does not change
                // blSuccess, so the tree is still written after a failed delete.
                OrganizationDeleteAll();

                blSuccess = Traverse(_rootNode, 0);
                if (blSuccess)
                    Console.WriteLine("Completed");
            }

            return blSuccess;
        }

        OrgzTreePartNode FindPartNode(string[] partNames)
        {
            return FindPartNode(_rootNode, partNames, 0);
        }

        /// <summary>
        /// Walks one name per level, reusing a child whose DisplayName matches exactly and
        /// case-sensitively or else creating it. For Sales, East it finds or adds Sales under the
        /// root, then East under Sales, and returns East.
        /// </summary>
        OrgzTreePartNode FindPartNode(OrgzTreePartNode curNode, string[] partNames, int nameIndex)
        {
            string curName = partNames[nameIndex];

            foreach (OrgzTreePartNode part in curNode.SubParts)
            {
                if (part.DisplayName == curName)
                {
                    nameIndex++;
                    if (nameIndex == partNames.Length)
                        return part;
                    else
                        return FindPartNode(part, partNames, nameIndex);
                }
            }

            OrgzTreePartNode node = new OrgzTreePartNode(curName);
            // Parent is set so Traverse can pass the parent's OrzID when this part is created.
            node.Parent = curNode;
            curNode.SubParts.Add(node);

            nameIndex++;
            if (nameIndex == partNames.Length)
                return node;
            else
            {
                return FindPartNode(node, partNames, nameIndex);
            }
        }

        bool Traverse(OrgzTreePartNode curNode, int indent)
        {
            string s = "";
            for (int i = 0; i < indent; i++)
                s += "  ";

            bool failed = false;

            // The root is a placeholder and is not written; its OrzID stays Guid.Empty, which
            // becomes the parent id of every top-level part.
            if (indent == 0)
                Console.WriteLine(curNode.DisplayName);
            else
            {
                try
                {
                    curNode.OrzID = OrganizationCreatePart(curNode.DisplayName,
                        curNode.Parent.OrzID);
                    Console.WriteLine("{0}[{1}]", s, curNode.DisplayName);
                }
                catch (SqlException e)
                {
                    // When a part cannot be created, its members and sub-parts are skipped, since
                    // they would have no parent id.
                    failed = true;
                    Console.Error.WriteLine("ERR: Cannot create part record for '{0}': {1}",
                        curNode.DisplayName, e.Message);
                }
            }

            if (!failed)
            {
                foreach (OrgzTreeMemberNode member in curNode.Members)
                {
                    try
                    {
                        OrganizationCreateMember(member.DisplayName, member.DuID, member.OrtID,
                            curNode.OrzID);

                        if (member.TitleName != "")
                            Console.WriteLine("{0}  + {1} {2} {3}", s, member.Account,
                                member.TitleName, member.DisplayName);
                        else
                            Console.WriteLine("{0}  + {1} {2}", s, member.Account,
                                member.DisplayName);
                    }
                    catch (SqlException e)
                    {
                        failed = true;
                        Console.Error.WriteLine("ERR: Cannot create member record for '{0}': {1}",
                            member.DisplayName, e.Message);
                        // The first member failure stops this part's remaining members and all of
                        // its sub-parts.
                        break;
                    }
                }

                if (!failed)
                {
                    foreach (OrgzTreePartNode node in curNode.SubParts)
                    {
                        // A failure anywhere below also stops the remaining sibling parts, and
                        // false travels up to Import.
                        if (!Traverse(node, indent + 1))
                        {
                            failed = true;
                            break;
                        }
                    }
                }
            }

            return !failed;
        }

        void OrganizationDeleteAll()
        {
            Console.Write("Deleting organization...");
            // Opens its own connection, as OrganizationCreatePart and OrganizationCreateMember do
            // on every call.
            using (SqlConnection conn = new SqlConnection(OrzTools.ConnString))
            {
                conn.Open();
                try
                {
                    orztools_db.McOrganization.DeleteAll(conn, _orId);
                    Console.WriteLine("OK");
                }
                catch (SqlException e)
                {
                    Console.WriteLine("FAILED");
                    Console.Error.WriteLine("ERR: Cannot organization record: {0}", e.Message);
                }
            }
        }

        Guid OrganizationCreatePart(string displayName, Guid parentId)
        {
            Guid orzId = Guid.Empty;

            using (SqlConnection conn = new SqlConnection(OrzTools.ConnString))
            {
                conn.Open();
                orzId = orztools_db.McOrganization.CreatePart(conn, _dmId, _orId, displayName, parentId);
            }

            return orzId;
        }

        Guid OrganizationCreateMember(string displayName, Guid duId, Guid titleId, Guid parentId)
        {
            Guid orzId = Guid.Empty;

            using (SqlConnection conn = new SqlConnection(OrzTools.ConnString))
            {
                conn.Open();
                orzId = orztools_db.McOrganization.CreateMember(conn, _dmId, _orId, duId, displayName,
                    titleId, parentId);
            }

            return orzId;
        }
    }
}
