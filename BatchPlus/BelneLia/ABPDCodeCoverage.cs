using System;
using System.Collections.Generic;
using System.Reflection;

namespace BelneLia
{
    /// <summary>
    /// Counts the calls of each method of one type. There is one object per type, so every
    /// instance of that type logs into the same counts.
    /// </summary>
    public class ABPDCodeCoverage
    {
        /// <summary>
        /// One coverage object per type.
        /// </summary>
        private static readonly Dictionary<Type, ABPDCodeCoverage> m_sdCoverage = new Dictionary<Type, ABPDCodeCoverage>();

        /// <summary>
        /// Number of calls per method, keyed by the method's signature text.
        /// </summary>
        private readonly Dictionary<string, int> m_dicMethodCalls = new Dictionary<string, int>();

        /// <summary>
        /// The type whose calls are counted.
        /// </summary>
        private readonly Type m_type;

        /// <summary>
        /// Creates the counter of a type; use GetABPDCodeCoverage to get the shared one.
        /// </summary>
        /// <param name="type">The type whose calls are counted.</param>
        protected ABPDCodeCoverage(Type type)
        {
            m_type = type;
        }

        /// <summary>
        /// Gets the coverage object of a type, creating it on the first request.
        /// </summary>
        /// <param name="type">The type whose calls are counted.</param>
        /// <returns>The one coverage object of that type.</returns>
        public static ABPDCodeCoverage GetABPDCodeCoverage(Type type)
        {
            lock (m_sdCoverage)
            {
                ABPDCodeCoverage coverage;
                if (!m_sdCoverage.TryGetValue(type, out coverage))
                {
                    coverage = new ABPDCodeCoverage(type);
                    m_sdCoverage.Add(type, coverage);
                }
                return coverage;
            }
        }

        /// <summary>
        /// Counts one call of a method.
        /// </summary>
        /// <param name="method">The method called, as MethodBase.GetCurrentMethod() gives it.</param>
        public void LogMethodCall(MethodBase method)
        {
            if (method == null)
            {
                return;
            }
            string strKey = method.ToString();
            lock (m_dicMethodCalls)
            {
                int nCount;
                m_dicMethodCalls.TryGetValue(strKey, out nCount);
                m_dicMethodCalls[strKey] = nCount + 1;
            }
        }

        /// <summary>
        /// Gets how often a method of this type has been logged.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns>The number of logged calls.</returns>
        public int GetCallCount(MethodBase method)
        {
            lock (m_dicMethodCalls)
            {
                int nCount;
                m_dicMethodCalls.TryGetValue(method.ToString(), out nCount);
                return nCount;
            }
        }

        /// <summary>
        /// Gets the type whose calls are counted.
        /// </summary>
        public Type CoveredType
        {
            get
            {
                return m_type;
            }
        }
    }
}
