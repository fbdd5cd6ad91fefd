namespace Fenmelin
{
    /// <summary>
    /// A change made in the task editor, sent to its recipe editor: the new total task time, or
    /// the cooldown flag, as text.
    /// </summary>
    public class RecipeChange
    {
        public enum ChangeType
        {
            TIME,
            COOLDOWN
        }

        public ChangeType Type { get; private set; }
        public string Value { get; private set; }

        public RecipeChange(ChangeType type, string value)
        {
            Type = type;
            Value = value;
        }
    }
}
