/*
 * Holds five user strings; protected setters let only this class or subclasses such as User assign
 * them.
 */
namespace TordaNex.Proofiler.Modules.Signature
{
    /// <summary>
    /// Container for user data.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// User fills this with the full account name.
        /// </summary>
        public virtual string Credentials { get; protected set; }
        public virtual string Name { get; protected set; }
        public virtual string MiddleName { get; protected set; }
        public virtual string Surname { get; protected set; }
        public virtual string DisplayName { get; protected set; }
    }
}
