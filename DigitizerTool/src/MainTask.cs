namespace Digitizer_Tool
{
    /// <summary>
    /// The program's tasks, picked by Settings.OpenModule. The value indexes Settings.MainTask and
    /// Settings.MedTechMessage, so both lists follow this order.
    /// </summary>
    public enum MainTask
    {
        update,
        password,
        status,
        diagnostic
    }

    /// <summary>
    /// How an instruction's value is compared.
    /// </summary>
    public enum ConditionValue
    {
        EXIT,
        EQUAL,
        GREATER_THAN
    }

    /// <summary>
    /// What CheckInstruction verifies for a parameter.
    /// </summary>
    public enum CheckValue
    {
        FILE,
        COUNT
    }
}
