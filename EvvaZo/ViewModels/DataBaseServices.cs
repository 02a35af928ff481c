/*
 * An empty class with a parameterless constructor and no other members.
 */
namespace EvvaZo.ViewModels
{
    public class DataBaseServices
    {
        public DataBaseServices()
        {
        }
    }
}
