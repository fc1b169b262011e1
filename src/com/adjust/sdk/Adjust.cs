/*
 * Log levels start at 1, leaving zero undeclared; AdjustEnvironment defaults to Sandbox, value 0.
 */
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustLogLevel {
        Verbose = 1,
        Debug = 2,
        Info = 3,
        Warn = 4,
        Error = 5,
        Assert = 6
    };
    
    public enum AdjustEnvironment {
        Sandbox,
        Production
    };
}
