using SQLite;

namespace EvvaZo.Models
{
    /// <summary>
    /// The seller; stored with a hash of the password typed at the last online login, for
    /// offline logins.
    /// </summary>
    public class Vendedor
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Cpf { get; set; }
        public string Senha { get; set; }
    }
}
