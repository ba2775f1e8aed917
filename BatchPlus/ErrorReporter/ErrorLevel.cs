namespace BelneLia.BatchPlus.ErrorReporter
{
    /// <summary>
    /// The severity of a report. The dialogs name the same grades in several spellings; each
    /// spelling has the value of its grade, from a plain message up to a fatal error.
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>A message for the user.</summary>
        Message = 0,
        /// <summary>Same as Message.</summary>
        Info = 0,
        /// <summary>Same as Message.</summary>
        Information = 0,
        /// <summary>Same as Message.</summary>
        Prompt = 0,
        /// <summary>Same as Message.</summary>
        Exclaim = 0,

        /// <summary>Input that was refused, or a condition the user must change.</summary>
        Warning = 1,
        /// <summary>Same as Warning.</summary>
        Validation = 1,
        /// <summary>Same as Warning.</summary>
        Condition = 1,
        /// <summary>Same as Warning.</summary>
        Low = 1,
        /// <summary>Same as Warning.</summary>
        Minor = 1,

        /// <summary>An error of an operation.</summary>
        Error = 2,
        /// <summary>Same as Error.</summary>
        ERROR = 2,
        /// <summary>Same as Error.</summary>
        msgError = 2,
        /// <summary>Same as Error.</summary>
        Medium = 2,
        /// <summary>Same as Error.</summary>
        MediumError = 2,
        /// <summary>Same as Error.</summary>
        Major = 2,

        /// <summary>An error that leaves the work in doubt.</summary>
        Severe = 3,
        /// <summary>Same as Severe.</summary>
        SevereError = 3,
        /// <summary>Same as Severe.</summary>
        High = 3,
        /// <summary>Same as Severe.</summary>
        Critical = 3,

        /// <summary>An error after which the operation can't go on.</summary>
        FatalError = 4,
    }
}
