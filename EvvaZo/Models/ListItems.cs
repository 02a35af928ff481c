/*
 * Small holder classes for rows shown in lists. One pairs a name with its last update time, and
 * others wrap a client, payment method or payment condition for selection.
 */
using System;

namespace EvvaZo.Models
{
    public class ShowItensMainPage
    {
        /// <summary>
        /// Both values are fixed at construction; the properties have no setters.
        /// </summary>
        public ShowItensMainPage(string name, DateTime lastUpdate)
        {
            Name = name;
            LastUpdate = lastUpdate;
        }

        public string Name { get; }
        public DateTime LastUpdate { get; }
    }

    public class ClientSelected
    {
        public Client client { get; set; }
        public bool selected { get; set; }
        /// <summary>
        /// Filled separately by whoever builds the row, not derived from client.
        /// </summary>
        public string idClientNome { get; set; }
    }

    public class PaymentMethodsSelected
    {
        public PaymentMethods paymentMethod { get; set; }
    }

    public class PaymentConditionSelected
    {
        public PaymentCondition condition { get; set; }
        public bool selected { get; set; }
    }
}
