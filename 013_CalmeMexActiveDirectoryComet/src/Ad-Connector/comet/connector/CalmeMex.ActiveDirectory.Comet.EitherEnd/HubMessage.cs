/*
 * Pairs an untyped result object with a Guid identifier in one message.
 */
using System;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd;

public class HubMessage
{
    public object Result { get; set; }
    public Guid Identifier { get; set; }
}
