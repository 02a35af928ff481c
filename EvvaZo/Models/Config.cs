/*
 * Holds app-wide values: the database name, the web service's base address and the company number,
 * each with a default that can be replaced at run time. Settings stores each table's last download
 * time in Application.Current.Properties under the property's own name.
 */
using System;
using Xamarin.Forms;

namespace EvvaZo.Models
{
    public static class Config
    {
        public static string DbName { get; set; } = "EvvaZo";

        // The web service; by default its stand-in on this machine.
        public static string UriDefault { get; set; } = "http://localhost:5080/";

        public static int Empresa { get; set; } = 1;
    }

    /// <summary>
    /// The time of each table's last download, kept in the application's properties.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Each property reads and writes its own key, the property name, through Get and Set.
        /// </summary>
        public static DateTime ClientLastUpdate { get => Get(nameof(ClientLastUpdate)); set => Set(nameof(ClientLastUpdate), value); }
        public static DateTime ProductLastUpdate { get => Get(nameof(ProductLastUpdate)); set => Set(nameof(ProductLastUpdate), value); }
        public static DateTime PreprodLastUpdate { get => Get(nameof(PreprodLastUpdate)); set => Set(nameof(PreprodLastUpdate), value); }
        public static DateTime ImpestLastUpdate { get => Get(nameof(ImpestLastUpdate)); set => Set(nameof(ImpestLastUpdate), value); }
        public static DateTime PaymentConditionsLastUpdate { get => Get(nameof(PaymentConditionsLastUpdate)); set => Set(nameof(PaymentConditionsLastUpdate), value); }
        public static DateTime PaymentFormsLastUpdate { get => Get(nameof(PaymentFormsLastUpdate)); set => Set(nameof(PaymentFormsLastUpdate), value); }
        public static DateTime OrderLastUpdate { get => Get(nameof(OrderLastUpdate)); set => Set(nameof(OrderLastUpdate), value); }

        /// <summary>
        /// A key never set gives default(DateTime), i.e. DateTime.MinValue, which sorts before any
        /// real download time. A stored value that is not a DateTime makes the cast throw.
        /// Application.Current must already exist.
        /// </summary>
        private static DateTime Get(string key) =>
            Application.Current.Properties.TryGetValue(key, out var value) ? (DateTime)value : default(DateTime);

        /// <summary>
        /// Overwrites any earlier time stored under the key, in the running Application's
        /// Properties.
        /// </summary>
        private static void Set(string key, DateTime value) => Application.Current.Properties[key] = value;
    }
}
