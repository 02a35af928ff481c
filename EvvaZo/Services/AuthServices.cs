/*
 * Holds the login for the whole app: a non-null UserAuth counts as logged in, a non-empty token
 * counts as logged in online, and Sair clears both.
 */
using EvvaZo.Models;

namespace EvvaZo.Services
{
    public static class AuthServices
    {
        // retorno do login com sucesso
        public static AuthService UserAuth { get; set; }

        public static bool IsAuth
        {
            get => UserAuth != null;
        }

        public static bool IsOnlineAuth
        {
            get => !string.IsNullOrEmpty(UserAuth?.Token);
        }

        public static void Sair() => UserAuth = null;

        
    }
}
