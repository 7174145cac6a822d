/// <summary>
/// Step of opening a parcel, in order; the animators read it as an int.
/// </summary>
public enum ParcelOpenState
{
    Start,
    ContainerAdding,
    ContainerAdded,
    OpenParcelRequest,
    ParcelItemsAdded
}
