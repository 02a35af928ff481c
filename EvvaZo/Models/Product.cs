/*
 * A product row whose stored IdPreprod follows the Preprod price row attached to it, when one is
 * attached.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace EvvaZo.Models
{
    public class Product
    {
        private int _idPreprod;

        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        public int Inative { get; set; }

        // The price row last matched to the product is stored with it.
        [ForeignKey(typeof(Preprod))]
        public int IdPreprod
        {
            // When Preprod is set, its Id wins over the backing field, so saving writes the linked
            // row's id. With Preprod null, the last value set is returned, e.g. one loaded from
            // the table.
            get => Preprod?.Id ?? _idPreprod;
            set => _idPreprod = value;
        }

        [ManyToOne]
        public Preprod Preprod { get; set; }

        public string DisplayName => Name;
    }
}
