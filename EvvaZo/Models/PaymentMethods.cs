/*
 * A payment method row, keyed by an Id the code does not auto-increment, with its name.
 */
using SQLite;

namespace EvvaZo.Models
{
    public class PaymentMethods
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
