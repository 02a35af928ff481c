using SQLite;

namespace EvvaZo.Models
{
    /// <summary>
    /// The tax, as a percentage, of one price row in one state.
    /// </summary>
    public class Impest
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int PreProdId { get; set; }
        public string Estado { get; set; }
        public double Imposto { get; set; }
    }
}
