// Stand-in for MvvmValidation: the outcome of a ValidationHelper.Validate call.
namespace MvvmValidation
{
    /// <summary>Holds no errors: no rule is ever added, so nothing can fail.</summary>
    public class ValidationResult
    {
    }
}
