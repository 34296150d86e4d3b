namespace PrilaVan
{
    /// <summary>
    /// A component that learns the name its object was registered under in SpecialObjectsStorage.
    /// </summary>
    public interface IExternalSpecialObjectRegistration
    {
        void SetID(string id);
    }
}
