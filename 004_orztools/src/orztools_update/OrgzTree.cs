/*
 * Brings an existing organization in line with a CSV list without rebuilding it. BuildTree first
 * copies the current parts and members, with their database ids, into an in-memory tree. Update
 * then merges each CSV row into it, marking a found member NoChange or Changed and adding an
 * unknown one as Inserted, while new team paths become parts with an empty OrzID. TraverseUpdate
 * walks the tree, creating new parts and then inserting, updating or deleting members by state; a
 * member still in state None was not listed in the CSV. Parts are created here but never deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using orztools;

namespace orztools_update
{
    class OrgzTreeMemberNode
    {
        public OrgzTreeMemberNode(Guid orzId, string account, Guid duId, string displayName, string titleName)
        {
            OrzID = orzId;
            Account = account;
            DuID = duId;
            DisplayName = displayName;
            TitleName = titleName;

            // Every member loaded by BuildTree starts in None, which means delete unless a CSV row
            // later claims it.
            State = MemberState.None;
        }

        public Guid OrzID { get; set; }
        public string Account { get; set; }
        public Guid DuID { get; set; }
        public string DisplayName { get; set; }
        public string TitleName { get; set; }

        public MemberState State { get; set; }
    }

    class OrgzTreePartNode
    {
        /// <summary>
        /// BuildTree uses this for parts that already exist, so OrzID holds the stored id; the
        /// string constructor leaves it Guid.Empty to mark a part still to be created.
        /// </summary>
        public OrgzTreePartNode(TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart part)
        {
            OrzID = part.ID;
            DisplayName = part.Name;
            Parent = null;
            SubParts = new List<OrgzTreePartNode>();
            Members = new List<OrgzTreeMemberNode>();
        }

        public OrgzTreePartNode(string displayName)
        {
            OrzID = Guid.Empty;
            DisplayName = displayName;
            Parent = null;
            SubParts = new List<OrgzTreePartNode>();
            Members = new List<OrgzTreeMemberNode>();
        }

        /// <summary>
        /// Compares accounts ignoring case, unlike FindPartNode's exact team-name match, and
        /// returns null when this part has no such member.
        /// </summary>
        public OrgzTreeMemberNode FindMember(string account)
        {
            foreach (OrgzTreeMemberNode member in this.Members)
            {
                if (string.Compare(account, member.Account, true) == 0)
                    return member;
            }
            return null;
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
        /// <summary>
        /// Assigned in Update before TraverseUpdate runs; OrganizationCreateMember and
        /// OrganizationUpdateMember use it to turn a title name into an id, so they only work after
        /// Update has set it.
        /// </summary>
        orztools_db.McOrgzTitle _ot = null;


        public OrgzTree(Guid dmId, Guid orId)
        {
            _dmId = dmId;
            _orId = orId;
        }

        public bool Update(CsvMemberItemList list, bool ignoreNoAccount)
        {
            // Must run before the merge so existing parts are found by name and existing members
            // keep their OrzID instead of being inserted again.
            BuildTree();

            bool blSuccess = true;

            orztools_db.McDomainUser du = new orztools_db.McDomainUser(OrzTools.ConnString, _dmId);
            _ot = new orztools_db.McOrgzTitle(OrzTools.ConnString, _orId);

            foreach (CsvMemberItem item in list)
            {
                Guid duId = du.GetDuId(item.Account);
                if (duId != Guid.Empty)
                {
                    string[] partNames = item.Teams.Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
                    if (partNames.Length == 0)
                    {
                        Console.Error.WriteLine("ERR: Invalid team name of account '{0}'", item.Account);
                        blSuccess = false;
                        break;
                    }

                    OrgzTreePartNode part = FindPartNode(partNames);
                    // The member is looked up only in the part this row names, so moving a user to
                    // another team inserts them there and leaves the old entry in state None,
                    // which deletes it.
                    OrgzTreeMemberNode member = part.FindMember(item.Account);
                    if (member != null)
                    {
                        // Name and title are compared as exact strings; the title's id is looked
                        // up only at write time.
                        if (member.DisplayName != item.DisplayName || member.TitleName != item.Title)
                        {
                            member.DisplayName = item.DisplayName;
                            member.TitleName = item.Title;
                            member.State = MemberState.Changed;
                        }
                        else
                            member.State = MemberState.NoChange;
                    }
                    else
                    {
                        member = new OrgzTreeMemberNode(Guid.Empty, item.Account, duId,
                            item.DisplayName, item.Title);
                        member.State = MemberState.Inserted;
                        part.Members.Add(member);
                    }
                }
                else // duId == Guid.Empty
                {
                    // With ignoreNoAccount the row is only reported, so a stored member with that
                    // account stays in state None and is deleted; otherwise the update stops
                    // before any write.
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
                // Runs only when every row passed, so a rejected list changes nothing in the
                // database.
                blSuccess = TraverseUpdate(_rootNode, 0);
                if (blSuccess)
                    Console.WriteLine("Completed");
            }

            return blSuccess;
        }

        void BuildTree()
        {
            TORVINIA.MailCarrier.WebSDK.Contact.Organization org =
                new TORVINIA.MailCarrier.WebSDK.Contact.Organization(_orId);
            org.Load(true);

            foreach (TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart part in org.Parts)
            {
                TraversePart(part, _rootNode);
            }
        }

        void TraversePart(TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart curPart,
            OrgzTreePartNode parentNode)
        {
            // Existing parts are mirrored with their parent links, so TraverseUpdate can read a
            // parent's id.
            OrgzTreePartNode node = new OrgzTreePartNode(curPart);
            node.Parent = parentNode;
            parentNode.SubParts.Add(node);

            TraverseMember(curPart, node);

            foreach (TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart subPart in curPart.Parts)
            {
                TraversePart(subPart, node);
            }
        }

        void TraverseMember(TORVINIA.MailCarrier.WebSDK.Contact.OrganizationPart curPart,
            OrgzTreePartNode parentNode)
        {
            foreach (TORVINIA.MailCarrier.WebSDK.Contact.OrganizationMember member in curPart.Members)
            {
                // Group entries are left out of the tree, so TraverseUpdate never touches them.
                if (member.OrgzType != TORVINIA.MailCarrier.StgBase.Mcsp.OrgzNodeType.OrganizationGroup)
                {
                    // member.ID becomes the node's OrzID, used for update and delete, and MemberID
                    // becomes DuID.
                    OrgzTreeMemberNode node = new OrgzTreeMemberNode(member.ID,
                        member.MemberAccount, member.MemberID, member.Name, member.Title);

                    parentNode.Members.Add(node);
                }
            }
        }

        OrgzTreePartNode FindPartNode(string[] partNames)
        {
            return FindPartNode(_rootNode, partNames, 0);
        }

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

        /// <summary>
        /// Writes the tree depth first, a team before its members and sub-teams, so a parent's
        /// OrzID is known before its children are created. failed is set on failure here; the
        /// method returns true when nothing failed.
        /// </summary>
        bool TraverseUpdate(OrgzTreePartNode curNode, int indent)
        {
            // Two spaces per level for the console listing; the root at level 0 prints only its
            // name.
            string s = "";
            for (int i = 0; i < indent; i++)
                s += "  ";

            bool failed = false;

            if (indent == 0)
                Console.WriteLine(curNode.DisplayName);
            else
            {
                // Only parts added by FindPartNode lack an id; existing parts are just listed.
                if (curNode.OrzID == Guid.Empty)
                {
                    try
                    {
                        // A new top-level part gets the root's Guid.Empty as parent id; a new
                        // nested part gets the id its parent received one level up, which is
                        // already set because parents are visited first.
                        curNode.OrzID = OrganizationCreatePart(curNode.DisplayName,
                            curNode.Parent.OrzID);
                        Console.WriteLine("{0}[{1}] -> created", s, curNode.DisplayName);
                    }
                    catch (SqlException e)
                    {
                        failed = true;
                        Console.Error.WriteLine("ERR: Cannot create part record for '{0}': {1}",
                            curNode.DisplayName, e.Message);
                    }
                }
                else
                    Console.WriteLine("{0}[{1}]", s, curNode.DisplayName);

            }

            if (!failed)
            {
                foreach (OrgzTreeMemberNode member in curNode.Members)
                {
                    string stateText = "";
                    // NoChange makes no database call and only prints. These calls have no try
                    // block, so a SqlException leaves TraverseUpdate instead of setting failed.
                    switch (member.State)
                    {
                        case MemberState.None:
                            OrganizationDeleteMember(member.OrzID);
                            stateText = "deleted";
                            break;

                        case MemberState.Changed:
                            OrganizationUpdateMember(member.OrzID, member.DisplayName, member.TitleName);
                            stateText = "updated";
                            break;

                        case MemberState.Inserted:
                            OrganizationCreateMember(member.DisplayName, member.DuID,
                                member.TitleName, curNode.OrzID);
                            stateText = "inserted";
                            break;
                    }

                    if (member.TitleName != "")
                        Console.Write("{0}  + {1} {2} {3}", s, member.Account,
                            member.TitleName, member.DisplayName);
                    else
                        Console.Write("{0}  + {1} {2}", s, member.Account,
                            member.DisplayName);

                    // stateText stays empty for NoChange, so those members print without a suffix.
                    if (stateText != "")
                        Console.WriteLine(" -> {0}", stateText);
                    else
                        Console.WriteLine();
                }

                if (!failed)
                {
                    foreach (OrgzTreePartNode node in curNode.SubParts)
                    {
                        if (!TraverseUpdate(node, indent + 1))
                        {
                            failed = true;
                            break;
                        }
                    }
                }
            }

            return !failed;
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

        /// <summary>
        /// The title name is resolved through _ot at write time; an unknown name yields Guid.Empty
        /// and is stored as no title.
        /// </summary>
        Guid OrganizationCreateMember(string displayName, Guid duId, string titleName, Guid parentId)
        {
            Guid orzId = Guid.Empty;

            using (SqlConnection conn = new SqlConnection(OrzTools.ConnString))
            {
                conn.Open();
                orzId = orztools_db.McOrganization.CreateMember(conn, _dmId, _orId, duId, displayName,
                    _ot.GetTitleId(titleName), parentId);
            }

            return orzId;
        }

        void OrganizationUpdateMember(Guid orzId, string displayName, string titleName)
        {
            using (SqlConnection conn = new SqlConnection(OrzTools.ConnString))
            {
                conn.Open();
                orztools_db.McOrganization.UpdateMember(conn, orzId, displayName, _ot.GetTitleId(titleName));
            }
        }

        /// <summary>
        /// Called for members left in state None.
        /// </summary>
        void OrganizationDeleteMember(Guid orzId)
        {
            using (SqlConnection conn = new SqlConnection(OrzTools.ConnString))
            {
                conn.Open();
                orztools_db.McOrganization.DeleteMember(conn, orzId);
            }
        }

        /// <summary>
        /// Prints the merged tree without writing anything, marking parts that have no id as
        /// Inserted and showing each member's state name.
        /// </summary>
        void ShowTree(OrgzTreePartNode curNode, int indent)
        {
            string s = "";
            for (int i = 0; i < indent; i++)
                s += "  ";

            Console.WriteLine("{0}[{1}] {2}", s, curNode.DisplayName,
                curNode.OrzID == Guid.Empty ? "Inserted":"");

            foreach (OrgzTreeMemberNode member in curNode.Members)
            {
                Console.WriteLine("{0}  + {1} {2} {3}", s, member.Account,
                    member.DisplayName, member.State.ToString());
            }

            foreach (OrgzTreePartNode node in curNode.SubParts)
            {
                ShowTree(node, indent + 1);
            }
        }
    }
}
