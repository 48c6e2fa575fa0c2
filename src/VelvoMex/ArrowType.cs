/*
 * Groups small shared enums: directions in two and three dimensions, ascending or descending sort
 * order, and what a vehicle does on arrival, from nothing to stopping, deactivating or destroying.
 */
namespace VelvoMex
{
    public enum Direction2D
    {
        Left,
        Right,
        Up,
        Down,
    }

    public enum Direction3D
    {
        Left,
        Right,
        Up,
        Down,
        Forward,
        Back
    }

    public enum SortMode
    {
        /// <summary>
        /// 오름차순
        /// </summary>
        Ascending,
        /// <summary>
        /// 내림차순
        /// </summary>
        Descending

    }

    public enum VehicleArrivalActionType
    {
        None,
        Stop,
        ActiveFalse,
        Destroy,
    }
}
