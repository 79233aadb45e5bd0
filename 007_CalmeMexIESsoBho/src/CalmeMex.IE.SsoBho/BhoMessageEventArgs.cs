/*
 * Event data holding a message name plus optional data and identifier, all set once in the
 * constructor because the setters are private.
 */
using System;

namespace CalmeMex.IE.SsoBho
{
    public class BhoMessageEventArgs : EventArgs
    {
        public string Name { get; private set; }
        public string? Data { get; private set; }
        public string? Uuid { get; private set; }

        public BhoMessageEventArgs(string name, string? data, string? uuid)
        {
            Name = name;
            Data = data;
            Uuid = uuid;
        }

    }
}
