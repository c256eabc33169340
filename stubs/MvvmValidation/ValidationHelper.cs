// Stand-in for MvvmValidation: the helper that view models validate their properties through.
using System;
using System.Linq.Expressions;

namespace MvvmValidation
{
    public class ValidationHelper
    {
        /// <summary>
        /// Validates the property the expression names against the rules added for it. The app adds
        /// no rules, so every property passes and the result holds no errors.
        /// </summary>
        public ValidationResult Validate(Expression<Func<object>> propertyPathExpression)
        {
            if (propertyPathExpression == null)
                throw new ArgumentNullException(nameof(propertyPathExpression));
            return new ValidationResult();
        }
    }
}
