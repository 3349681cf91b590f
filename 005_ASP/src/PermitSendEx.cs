using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// PermitSend for the confirmation screens of one domain: an entry read by id also gives the
/// rule it was held by and its subject.
/// </summary>
public class PermitSendEx : PermitSend
{
    public PermitSendEx(Guid domainId) : base(domainId)
    {
    }

    /// <summary>The entry's cl_fl_id, cl_rulerid and cl_subject; an empty table when no entry has this id.</summary>
    public new DataSet PsConfirmListSelectById(SqlConnection conn, Guid clId)
    {
        SqlCommand readCommand = new SqlCommand("SELECT cl_fl_id, cl_rulerid, cl_subject FROM dbo.PsConfirmList WHERE cl_id = @clId", conn);
        readCommand.Parameters.Add("@clId", SqlDbType.UniqueIdentifier).Value = clId;
        DataSet readDataSet = new DataSet();
        new SqlDataAdapter(readCommand).Fill(readDataSet, "PsConfirmList");
        return readDataSet;
    }
}
