/*
 * Splits inputString into lines separated by runs of \r, \n or \0 and runs regexString against
 * each line. For each matching line, it appends every capture group except group 0 to
 * outputString, each followed by betweenMarkeds, and ends the entry with a newline. Process drives
 * the scan through actualCnt and reports percent progress after each line through
 * SetProgressDelegate. inputString and regFinishEvent must be set before Process is called.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;

namespace FastReg
{
    public class FastReg
    {
        int actualCnt = 0;
        int inputFullLength = 0;
        string actualLine = "";

        public string regexString { get; set; }
        public string inputString { get; set; }
        public string outputString { get; set; }
        public string betweenMarkeds { get; set; }
        public int progressStatusPercent { get; set; }

        public delegate void SetProgressDelegateType(int value);
        public SetProgressDelegateType SetProgressDelegate { get; set; }

        bool enableDebugTrace = true;


        public bool isRunning { get; set; }

        public ManualResetEvent regFinishEvent;

        public void Process()
        {
            outputString = "";
            inputFullLength = inputString.Length;

            actualCnt = 0;
            progressStatusPercent = 0;
            // Waiters are released when the input is consumed or a line throws.
            try
            {
                while (actualCnt < inputFullLength)
                {
                    // Skipping whole runs of terminators means blank lines never reach the regex.
                    actualCnt = DropStartNewlineCharacters(actualCnt);
                    if (actualCnt >= inputFullLength)
                        break;
                    // lineEnd is the index of the next \r, \n or \0, or the input length when the last line
                    // has no terminator.
                    int lineEnd = SearchFirstNewLineCharacter(actualCnt);
                    actualLine = inputString.Substring(actualCnt, lineEnd - actualCnt);

                     
                    ProcessOneLine();
              
                    // Moves past the line text only; its terminator is consumed by the next
                    // DropStartNewlineCharacters call.
                    actualCnt += actualLine.Length;

                    CalculateProgressBar();

                }
            }
            finally
            {
                isRunning = false;
                regFinishEvent.Set();
            }
        }

        private void CalculateProgressBar()
        {
            // Float division avoids integer truncation, so 50 of 200 characters consumed gives 25
            // rather than 0.
            progressStatusPercent = (int)(((float)actualCnt / inputFullLength) * 100.0f);
            if (SetProgressDelegate != null)
                SetProgressDelegate(progressStatusPercent);
        }


        public void ProcessOneLine()
        {
            // The regex is rebuilt for every line, and a match running past 25 ms throws
            // RegexMatchTimeoutException out of Process after its finally runs.
            Regex regex = new Regex(regexString, RegexOptions.None, TimeSpan.FromMilliseconds(25));
            Match match = regex.Match(actualLine);

            if (match.Success)
            {
                for (int i = 0; i < match.Groups.Count; i++)
                {
                    if (i == 0)
                        continue;
                    // Groups that did not participate add an empty string, so every matching line
                    // yields the same number of separators.
                    outputString += match.Groups[i].Value;
                    outputString += betweenMarkeds;
                }
                outputString += Environment.NewLine;
            }
        }


        int SearchFirstNewLineCharacter(int index)
        {
            for (; index < inputString.Length; index++)
            {
                if (IsStartNewLineCharacter(index))
                {
                    return index;
                }
            }
            return inputString.Length;
        }

        bool IsStartNewLineCharacter(int index)
        {   
            return inputString[index] == '\r' || inputString[index] == '\n' || inputString[index] == '\0';
        }

        /// <summary>
        /// Returns the first index at or after index that is not a terminator, or the input length
        /// when only terminators remain.
        /// </summary>
        int DropStartNewlineCharacters(int index)
        {   
         
            for (; index < inputString.Length; index++)
            {
                if (IsStartNewLineCharacter(index))
                    continue;
                return index;
            }
            return inputString.Length;
        }
    }
}
