/*
 * Command-line entry point: it takes a regular expression and a separator from the arguments and
 * reads all of standard input. It then runs FastReg.Process on a worker thread and prints
 * outputString once the finish event is signalled, while progress values go to standard error.
 */
using System;
using System.Threading;

namespace FastReg
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: FastReg REGEX SEPARATOR < input");
                return 1;
            }

            FastReg fastReg = new FastReg();
            fastReg.regexString = args[0];
            fastReg.betweenMarkeds = args[1];
            fastReg.inputString = Console.In.ReadToEnd();
            fastReg.SetProgressDelegate = value => Console.Error.WriteLine(value);
            fastReg.regFinishEvent = new ManualResetEvent(false);
            fastReg.isRunning = true;

            Thread thread = new Thread(fastReg.Process);
            thread.Start();
            // Main blocks here until the worker sets the event, and only then reads outputString.
            fastReg.regFinishEvent.WaitOne();

            Console.Out.Write(fastReg.outputString);
            return 0;
        }
    }
}
