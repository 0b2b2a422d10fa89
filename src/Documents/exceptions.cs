/*
 * Builds the exceptions thrown across the documents code. Each one gets a fixed English message
 * from the nested string table, filled in with the caller's names through string.Format. Most
 * factories return a concrete exception type. Two take the type to raise as an argument and create
 * it by reflection through GetNewException. The factories only return the exception, so callers
 * must throw it themselves.
 */
using System;

namespace CymeLor.Documents
{
    /// <summary>
    /// This is a collection of formatted exceptions.
    /// </summary>
    internal abstract class Exceptions
    {
        // Logic operations
        private static Exception GetNewException(Type raisedExceptionType, string message)
        {
            // Activator.CreateInstance looks for a constructor that takes one string, so the given
            // type needs one, as ArgumentException or InvalidOperationException has. Otherwise
            // this call throws instead of returning an exception.
            return (Exception)Activator.CreateInstance(raisedExceptionType, message);
        }

        public static ArgumentException A0_CannotBeNull(string a0)
        {
            return new ArgumentException( string.Format( ExceptionStrings.A0_CannotBeNull, a0 ) );
        }

        public static NotSupportedException PropertyIsReadOnly()
        {
            return new NotSupportedException( ExceptionStrings.PropertyIsReadOnly );
        }

        public static Exception GroupDoesNotBelongsToThisDocument(Type raisedExceptionType)
        {
            return GetNewException( raisedExceptionType, ExceptionStrings.GroupDoesNotBelongsToThisDocument );
        }

        /// <summary>
        /// a0 is the thing that does not belong and a1 is the container kind. For a0 "item" and a1
        /// "group" the message reads: 'item' does not belongs to this group.
        /// </summary>
        public static Exception A0_DoesNotBelongsToThis_A1(string a0, string a1, Type raisedExceptionType)
        {
            return GetNewException( raisedExceptionType, string.Format( ExceptionStrings.A0_DoesNotBelongsToThis_A1, a0, a1 ) );
        }

        public static InvalidOperationException A0_IsAlreadyAssignedToAnother_A1(string a0, string a1)
        {
            return new InvalidOperationException( string.Format( ExceptionStrings.A0_IsAlreadyAssignedToAnother_A1, a0, a1 ) );
        }

        public static ArgumentException CannotLoad_A0(string a0, Exception innerException)
        {
            return new ArgumentException( string.Format( ExceptionStrings.CannotLoad_A0, a0 ), innerException );
        }

        // Strings

        private abstract class ExceptionStrings
        {
            public const string A0_CannotBeNull = "'{0}' cannot be null.";
            public const string PropertyIsReadOnly = "The property is read only.";
            public const string GroupDoesNotBelongsToThisDocument = "'group' does not belongs to this document.";
            public const string A0_DoesNotBelongsToThis_A1 = "'{0}' does not belongs to this {1}.";
            public const string A0_IsAlreadyAssignedToAnother_A1 = "'{0}' is already assigned to another {1}.";
            public const string CannotLoad_A0 = "Cannot load '{0}'.";
        }
    }
}
