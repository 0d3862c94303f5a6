namespace MiveVex.Manager
{
    /// <summary>An object whose fixed update FixedUpdateManager runs.</summary>
    public interface IFixedUpdateByManager
    {
        void FixedUpdateByManager();
    }
}
