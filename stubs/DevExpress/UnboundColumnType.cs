// Stand-in for DevExpress WPF (DevExpress.Data): the unbound column types that
// TypeToUnboundTypeConverter names.
namespace DevExpress.Data
{
    public enum UnboundColumnType
    {
        String,
        Integer,
        Decimal,
        DateTime,
        Boolean,
        Object
    }
}
