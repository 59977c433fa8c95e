/*
 * Pooled StringBuilder wrapper; release sets Length to 0, which empties it but keeps the buffer
 * capacity for the next user.
 */
using System.Text;

namespace HTMLEngine
{
    internal class PStringBuilder : PoolableObject
    {
        private readonly StringBuilder sb = new StringBuilder();

        public PStringBuilder()
        {
        }

        internal override void OnAcquire()
        {
        }

        internal override void OnRelease()
        {
            sb.Length = 0;
        }

        public void Append(char c)
        {
            sb.Append(c);
        }

        public void Append(string s)
        {
            sb.Append(s);
        }

        public override string ToString()
        {
            return sb.ToString();
        }

        /// <summary>
        /// Exposes the inner builder itself, so text appended through it lands in this pooled
        /// buffer and is cleared on release.
        /// </summary>
        public static implicit operator StringBuilder(PStringBuilder psb)
        {
            return psb.sb;
        }
    }
}
