/// <summary>
/// Holds SpeedMessage, an immutable chat message record whose fields are set once in its
/// constructor.
/// </summary>
public class NodeContainer
{
    public struct SpeedMessage
    {
        public readonly string nick;
        public readonly string msgid;
        public readonly string message;
        public readonly string updatedate;

        /// <summary>
        /// The arguments put message before msgid, unlike the field order.
        /// </summary>
        public SpeedMessage(string nick, string message, string msgid, string updatedate)
        {
            this.nick = nick;
            this.message = message;
            this.msgid = msgid;
            this.updatedate = updatedate;
        }
    }
}
