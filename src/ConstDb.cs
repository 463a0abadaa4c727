/// <summary>
/// Names the is_deleted and is_send columns, the sync and resource tables, and the three-letter
/// codes for the sync, master and transaction table types.
/// </summary>
public class ConstDb 
{
    public const string IS_DELEATED = "is_deleted";
    public const string IS_SEND = "is_send";
    public const string SYNC_TABLE_NAME = "s_sync_table";
    public const string MRESOURCE_TABLE_NAME = "m_resources";

    public struct TableType
    {
        public const string SYNC_TABLE = "SYT";
        public const string MASTER_TABLE = "MST";
        public const string TRANSACTION_TABLE = "TRN";
    }
}
