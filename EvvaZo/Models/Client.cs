/*
 * A customer row in SQLite, keyed by an Id that the code does not auto-increment, with read-only
 * strings built for display.
 */
using SQLite;

namespace EvvaZo.Models
{
    public class Client
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Fantasy { get; set; }
        public string Cnpj { get; set; }
        public string Cpf { get; set; }
        public string Rg { get; set; }
        public string Ie { get; set; }
        public string Address { get; set; }
        public string Number { get; set; }
        public string Neighborhood { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Complement { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// 0 means active and shows "Não" in InativeDisplay; any other value shows "Sim".
        /// </summary>
        public int Inative { get; set; }
        // Tipo comercial: chooses the price row (Preprod.TipoComercial) of each product.
        public int TipCom { get; set; }

        public string InativeDisplay => Inative == 0 ? "Não" : "Sim";
        public string DisplayName => Name;
        /// <summary>
        /// Joins the number and the name, e.g. Id 12 and Name "Loja" give "12 - Loja".
        /// </summary>
        public string idClientName => Id + " - " + Name;
    }
}
