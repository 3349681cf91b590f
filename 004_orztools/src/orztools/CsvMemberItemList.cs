using System.Collections.Generic;

namespace orztools
{
    /// <summary>
    /// CSV must be 4 columns: 
    ///     1. Account
    ///     2. Orgz Team (/ separated)
    ///     3. Display Name
    ///     4. Title
    /// </summary>
    class CsvMemberItem
    {
        public string Account { get; set; }
        public string Teams { get; set; }
        public string DisplayName { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Row order matters: it sets the order in which new teams and members are created.
    /// </summary>
    class CsvMemberItemList : List<CsvMemberItem>
    {
    }
}
