/*
 * Declares an obsolete message type that adds nothing beyond its base class.
 */
using System;

[Obsolete("")]
public class EvtGetNewsByLang : WWWMessage
{
    public EvtGetNewsByLang()
    {
    }
}
