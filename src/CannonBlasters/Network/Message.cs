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
}
