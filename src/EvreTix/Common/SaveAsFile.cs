namespace EvreTix.Common
{
    public class SaveAsFile
    {
    }
}
