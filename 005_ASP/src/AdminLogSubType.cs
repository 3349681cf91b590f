/// <summary>al_operation of an administrator's action in McAdminAccessLog.</summary>
public enum AdminLogSubType
{
    /// <summary>Access groups and the shared resources they reach (9, as the chart list logs a removal).</summary>
    AccessGroup = 9,
}
