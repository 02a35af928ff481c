namespace EvvaZo.Models
{
    public class Login
    {
        public Login(string cpf, string senha)
        {
            Cpf = cpf;
            Senha = senha;
        }

        public string Cpf { get; set; }
        public string Senha { get; set; }
    }

    public class LoginResponse
    {
        public string Token { get; set; }
        public Vendedor Vendedor { get; set; }
    }

    /// <summary>
    /// A login's result: the session token (none after an offline login) and the seller.
    /// </summary>
    public class AuthService
    {
        public string Token { get; set; }
        public Vendedor Vendedor { get; set; }
    }

    public class OrderWebResponse
    {
        public int IdWebService { get; set; }
    }
}
