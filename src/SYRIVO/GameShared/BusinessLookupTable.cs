using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// One row of a business lookup table: the values for the markets bought as PurchaseOrder,
    /// indexed by business order.
    /// </summary>
    public class BusinessLookupRow : BaseRow
    {
        public int PurchaseOrder;
        public BigInt[] Values;
    }

    /// <summary>
    /// Values by market purchase order and business index. A purchase order or index beyond the
    /// table uses its last row or value.
    /// </summary>
    public class BusinessLookupTable
    {
        public List<BusinessLookupRow> Rows;

        public BusinessLookupTable(List<BusinessLookupRow> rows)
        {
            Rows = rows;
        }

        public BigInt Get(int purchaseOrder, int index)
        {
            BusinessLookupRow row = Rows[Rows.Count - 1];
            foreach (BusinessLookupRow r in Rows)
            {
                if (r.PurchaseOrder == purchaseOrder)
                {
                    row = r;
                    break;
                }
            }
            return new BigInt(row.Values[index < row.Values.Length ? index : row.Values.Length - 1]);
        }
    }
}
