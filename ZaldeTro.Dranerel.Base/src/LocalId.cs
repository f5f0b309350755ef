/*
 * Pairs a settable number, starting at zero, with the creating machine's name; ToString gives
 * "LID:{number}-{machine}".
 */
namespace ZaldeTro.Dranerel.Base;

public class LocalId
{
    public int InternalId { get; set; } = 0;
    public string Source { get; private set; }

    public LocalId()
    {
        InternalId = 0;
        Source = System.Environment.MachineName;
    }

    public override string ToString()
    {
        return $"LID:{InternalId}-{Source}";
    }
}
