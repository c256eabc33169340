/*
 * Extension that walks down nested MEF composition failures to find the first underlying cause
 * that is not itself a composition exception. At each level it follows only the first error, and
 * when it cannot go deeper it falls back to the exception it was given.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace POSApp
{
    public static class CompositionExceptionExtensions
    {
        public static Exception UnwrapCompositionException(this Exception exception)
        {
            CompositionException compositionException = exception as CompositionException;
            if (compositionException == null)
            {
                return exception;
            }

            CompositionException current = compositionException;
            while (current != null)
            {
                // Only the first error at each level is followed, so any further errors at the
                // same level are ignored.
                CompositionError error = current.Errors.FirstOrDefault();
                if (error == null)
                {
                    break;
                }

                Exception inner = error.Exception;
                if (inner == null)
                {
                    break;
                }

                ComposablePartException partException = inner as ComposablePartException;
                if (partException != null && partException.InnerException != null)
                {
                    // A part exception that wraps a further composition exception sends the walk
                    // one level deeper.
                    CompositionException nested = partException.InnerException as CompositionException;
                    if (nested == null)
                    {
                        // A part exception that wraps anything else ends the walk with that
                        // wrapped exception as the result.
                        return inner.InnerException ?? exception;
                    }
                    inner = nested;
                }

                // Any inner exception that is not a composition exception gives null here, which
                // ends the loop so the original exception is returned.
                current = inner as CompositionException;
            }

            return exception;
        }
    }
}
