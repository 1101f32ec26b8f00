/*
 * Holds a single Store delivery row with its spread and placement flags, exposed through All.
 */
namespace ChromeCompany.Sheets {
    public static class Delivery {
        public static readonly DeliveryRow Store = new DeliveryRow{id="store",atFeet=true,spread=0.35f,podForVehicles=true,verified=false};
        public static readonly DeliveryRow[] All = new[]{Store};
    }
}
