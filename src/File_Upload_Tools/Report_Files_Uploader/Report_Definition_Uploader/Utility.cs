/*
 * Prints console messages framed by blank lines and carries every status line of the uploader.
 * ConsoleWrite always writes the message on its own line, adding an empty line before it, after it
 * or both, as NewLinePosition selects. Called with only a message, it prints the message followed
 * by one blank line.
 */
using System;

namespace ReportFileUploader
{
    internal class Utility
    {
        /// <summary>
        /// Chooses where ConsoleWrite places its blank lines relative to the message.
        /// </summary>
        public enum NewLinePosition
        {
            before,
            after,
            both
        }

        /// <summary>
        /// 自動換行寫入 console
        /// </summary>
        /// <param name="msg">訊息</param>
        /// <param name="newLine">是否換行</param>
        /// <param name="newLinePosition">換行位置 (前，後，前後)放哪個位置前後換行</param>
        public static void ConsoleWrite(string msg, bool newLine = false, NewLinePosition newLinePosition = NewLinePosition.after)
        {
            switch (newLinePosition)
            {
                case NewLinePosition.before:
                    Console.WriteLine("");
                    Console.WriteLine(msg);
                    break;

                case NewLinePosition.after:
                    Console.WriteLine(msg);
                    Console.WriteLine("");
                    break;

                case NewLinePosition.both:
                    Console.WriteLine("");
                    Console.WriteLine(msg);
                    Console.WriteLine("");
                    break;

                // Reached only when an integer outside the three named values is cast to
                // NewLinePosition; it then behaves like after.
                default:
                    Console.WriteLine(msg);
                    Console.WriteLine("");
                    break;
            }
        }
    }
}
