/*
 * Receives a callback carrying the Vehicle that has arrived.
 */
namespace VelvoMex
{
    public interface IVehicleArrival
    {
        void OnVehicleArrival(Vehicle vehicle);
    }
}
