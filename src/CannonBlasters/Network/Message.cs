using System;
using CannonBlasters.Data;

namespace CannonBlasters.Network
{
    public class Message<T>: IJSONable<Message<T>>
    {
        public string type;
        public T value;

        /// <summary>
        /// Keeps type non-null after construction; value starts at its type's default.
        /// </summary>
        public Message()
        {
            type = String.Empty;
            value = default(T);
        }

        public Message(string type, T value)
        {
            this.type = type;
            this.value = value;
        }
    }

    /// <summary>
    /// A message without a value, and the shape used to read any message's type.
    /// </summary>
    public class Message : IJSONable<Message>
    {
        public string type;

        public Message()
        {
            type = String.Empty;
        }

        public Message(string type)
        {
            this.type = type;
        }
    }
}
