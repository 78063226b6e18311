/*
 * Holds one string constant naming a command line argument variable.
 */
namespace TORTEZA.FileSystemItems
{
    public class CommandObjects
    {
        public const string EnvironmentVarName = "Command Line Argument";
        public CommandObjects()
        { }
    }
}
