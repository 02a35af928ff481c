/*
 * The order as stored through SQLiteNetExtensions. The int columns marked ForeignKey are what gets
 * saved, and the ManyToOne and OneToMany properties beside them are resolved from those columns by
 * that library's relationship calls, not by plain sqlite-net.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace EvvaZo.Models
{
    public class Order
    {
        public enum TipoRelatorio
        {
            SemImposto,
            ComImposto
        }

        /// <summary>
        /// SQLite assigns the Id on insert, so a new order has 0 until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(Client))]
        public int IdClient { get; set; }

        [ManyToOne]
        public Client cliente { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new order never has null lines. The lines are matched back
        /// to the order through ProductSelected.orderid.
        /// </summary>
        [OneToMany]
        public List<ProductSelected> products { get; set; } = new List<ProductSelected>();

        public double total { get; set; }
        public double totalImposto { get; set; }

        [ForeignKey(typeof(PaymentMethods))]
        public int idpaymentMethods { get; set; }

        [ManyToOne]
        public PaymentMethods paymentMethods { get; set; }

        [ForeignKey(typeof(PaymentCondition))]
        public int idPaymentCondition { get; set; }

        [ManyToOne]
        public PaymentCondition paymentCondition { get; set; }

        public string Observation { get; set; }
        /// <summary>
        /// Kept as text, not as a DateTime.
        /// </summary>
        public string DateOrder { get; set; }
        public bool synchronized { get; set; }
        public int IdWebService { get; set; }
        public int idVendedor { get; set; }

        /// <summary>
        /// The [Ignore] properties are not columns. editing, CodUltimoPedido, Email and Tipo are
        /// empty again on an order read back from the table.
        /// </summary>
        [Ignore]
        public bool editing { get; set; }

        [Ignore]
        public string CodUltimoPedido { get; set; }

        // Sent with the order to EnviarEmailPedido.
        [Ignore]
        public string Email { get; set; }

        [Ignore]
        public TipoRelatorio Tipo { get; set; }
    }
}
