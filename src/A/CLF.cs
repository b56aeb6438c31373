namespace A
{
    /// <summary>
    /// Finds a service of the scene's registry from code that is not injected.
    /// </summary>
    public static class CLF
    {
        public static T HA<T>() where T : UnityEngine.Object
        {
            return ReferenceRegistry.Instance.Get<T>();
        }
    }
}
