/*
 * Declares a single boolean GPU check that takes no inputs.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    public interface IGPUValidation
    {
        bool ValidateGPU();
    }
}
