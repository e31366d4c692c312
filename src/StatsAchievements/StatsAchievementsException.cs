/*
 * Exception that carries a numeric code with its message; the callers here raise code 101 when
 * m_PlatformId matches no configured backend.
 */
using System;
using System.Runtime.Serialization;

namespace StatsAchievements {
    [Serializable]
    public class StatsAchievementsException : Exception {
        /// <summary>
        /// Zero unless one of the code constructors sets it.
        /// </summary>
        public int code { get; set; }

        public StatsAchievementsException() { }
        public StatsAchievementsException(int _code, string _message) : base( _message ) {
            code = _code;
        }
        public StatsAchievementsException(int _code, string _message, Exception _innerException) : base( _message, _innerException ) {
            code = _code;
        }
        protected StatsAchievementsException(SerializationInfo info, StreamingContext context) : base( info, context ) { }
    }
}
