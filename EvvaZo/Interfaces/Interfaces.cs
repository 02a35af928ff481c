using System.Threading.Tasks;
using EvvaZo.Models;

namespace EvvaZo.Interfaces
{
    /// <summary>
    /// Handed in by the platform: the folder where the app keeps its database.
    /// </summary>
    public interface IFolderPath
    {
        string PersonalFolder { get; }
    }

    public interface ILoginMethod
    {
        Task<AuthService> MakeLogin(string cpf, string senha);
    }

    public interface ISync
    {
        Task excSyncAsync();
    }
}
