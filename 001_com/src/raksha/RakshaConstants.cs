namespace raksha
{
    public static class RakshaConstants
    {
        /// <summary>The field of a polymorphic item that holds its subtype id.</summary>
        public const int ReservedFieldNumberPolymorphicId = 1;

        /// <summary>The field of a polymorphic item that holds the subtype's own fields.</summary>
        public const int ReservedFieldNumberPolymorphicContent = 2;

        /// <summary>Times are written as milliseconds since this moment.</summary>
        public static readonly System.DateTime Epoch = System.DateTime.UnixEpoch;
    }

    /// <summary>
    /// Marks an item whose subtypes are told apart on the wire (by a subtype id or a subtype key) and
    /// created through the base type's ReadAndCreate.
    /// </summary>
    public interface DerivedRakshaItem
    {
    }
}

namespace raksha.Extension
{
}
