/*
 * One stored order line: the product link, the quantity and the prices. AtualizaImposto derives
 * the taxed unit price and the line total from unitPrice and quantity, and leaves subTotal
 * untouched.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace EvvaZo.Models
{
    /// <summary>
    /// One line of an order.
    /// </summary>
    public class ProductSelected
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(Order))]
        public int orderid { get; set; }

        [ForeignKey(typeof(Product))]
        public int productId { get; set; }

        [ManyToOne]
        public Product product { get; set; }

        public int quantity { get; set; }
        public double unitPrice { get; set; }
        public double subTotal { get; set; }
        public bool usePromotion { get; set; }
        public double unitWithTax { get; set; }
        public double totalWithTax { get; set; }

        /// <summary>
        /// A screen-only flag; it is not stored.
        /// </summary>
        [Ignore]
        public bool selected { get; set; }

        /// <summary>
        /// Imposto is a percentage of the unit price.
        /// </summary>
        public void AtualizaImposto(double imposto)
        {
            // E.g. unitPrice 10 and imposto 18 give 10 × 1.18 = 11.8, and quantity 3 then gives a
            // totalWithTax of about 35.4 (doubles, so not exact). Call it again after unitPrice or
            // quantity changes, since it is not recomputed on its own.
            unitWithTax = unitPrice * (1 + imposto / 100);
            totalWithTax = unitWithTax * quantity;
        }
    }
}
