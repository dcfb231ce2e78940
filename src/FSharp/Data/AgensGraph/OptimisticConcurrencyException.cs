/*
 * An F# exception type carrying one message field, with structural equality and hashing: two
 * instances are equal when both are this exception type and their message strings match ordinally.
 * The string constructor keeps the text in messageText and exposes it through the message
 * property; the base Exception constructor is not given it. Hash codes mix only the message hash,
 * so equal exceptions hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Exception)]
    public class OptimisticConcurrencyException : Exception, IStructuralEquatable
    {
        internal string messageText;
        public OptimisticConcurrencyException(string message)
        {
            this.messageText = message;
        }
        public OptimisticConcurrencyException() { }
        protected OptimisticConcurrencyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public string message
        {
            get
            {
                return messageText;
            }
        }
        /// <summary>
        /// hashCode starts at 0, so the shift terms add nothing and the result is -1640531527 plus
        /// the message's hash; a null message gives -1640531527. The comparer is not used.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hashCode = 0;
                hashCode = -1640531527 + (((messageText != null) ? (messageText).GetHashCode() : 0) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }
            else
            {
                return 0;
            }

        }
        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// obj must be an Exception and an OptimisticConcurrencyException; then the messages are
        /// compared with string.Equals, so two null messages are equal, while null or any other
        /// type gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                global::System.Exception that = obj as global::System.Exception;
                if (that != null)
                {
                    if (!((object)that is OptimisticConcurrencyException)) { return false; }

                    return string.Equals(this.message, ((OptimisticConcurrencyException)that).message);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return (obj == null);
            }
        }
        /// <summary>
        /// Same rule as the comparer overload: null and other exception types give false, otherwise
        /// the message strings decide.
        /// </summary>
        public bool Equals(global::System.Exception obj)
        {
            if (this != null)
            {
                if ((object)obj != null)
                {
                    if (!((object)obj is OptimisticConcurrencyException)) { return false; }

                    return string.Equals(this.message, ((OptimisticConcurrencyException)obj).message);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return ((object)obj == null);
            }
        }
        /// <summary>
        /// Null and objects that are not exceptions return false before any message comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            global::System.Exception that = obj as global::System.Exception;
            if (that != null) return this.Equals(that);
            return false;
        }
    }
}
