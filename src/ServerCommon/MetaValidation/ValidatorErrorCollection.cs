namespace ServerCommon.MetaValidation
{
    /// <summary>
    /// Collects meta validation errors so that one pass can report every bad row.
    /// </summary>
    public class ValidatorErrorCollection
    {
        private readonly List<string> m_errors = new();

        public bool HasError => m_errors.Count > 0;

        public void add(string error)
        {
            m_errors.Add(error);
        }

        public void log()
        {
            foreach (var error in m_errors)
            {
                ServerCore.Log.getLogger().error(error);
            }
        }
    }
}
