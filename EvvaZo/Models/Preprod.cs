using SQLite;

namespace EvvaZo.Models
{
    /// <summary>
    /// The price of a product for one commercial type.
    /// </summary>
    public class Preprod
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int IdProduto { get; set; }
        public int TipoComercial { get; set; }
        public double Valor { get; set; }
        // 0 when the product has no promotional price.
        public double PrecoPromocao { get; set; }
        public string Unidade { get; set; }
    }
}
