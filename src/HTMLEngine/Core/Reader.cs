/*
 * The reader that ReaderDelegate callbacks receive. Nothing in the project reads through it yet,
 * so it has no members.
 */
namespace HTMLEngine.Core
{
    internal class Reader
    {
    }
}
