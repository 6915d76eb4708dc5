/*
 * Builds an XML archive file from hand histories. When the file does not exist yet, the first
 * hand's general section is written after an XML declaration. Each hand's game element is then
 * appended through one shared writer. Any exception stops the loop and is logged as a warning,
 * leaving the hands already written in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class IPokerArchiveHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteHandsIntoFile(string fileName, IEnumerable<Hand> hands)
        {
            // Only used to tell whether this is the first hand of the call.
            Hand lastHand = null;
            StreamWriter streamWriter = null;
            try
            {
                foreach (Hand hand in hands)
                {
                    if (lastHand == null && !File.Exists(fileName))
                    {
                        //initial file content
                        WriteInitialContent(fileName, hand);

                    }
                    lastHand = hand;
                    if (streamWriter == null)
                    {
                        // Opened lazily, after the initial content is written, so that
                        // File.WriteAllText creates the file before the append stream holds it. An
                        // empty sequence therefore creates no file.
                        streamWriter = File.AppendText(fileName);
                    }
                    WtiteHand(streamWriter, hand);
                }
            }
            catch (Exception ex)
            {
                Logger.Main.LogExceptionUnique("In WriteHandsIntoFile", ex, "writehands", Level.Warning);
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WtiteHand(StreamWriter sw, Hand hand)
        {
            //write hand itself
            int start = 0;
            int end = 0;

            start = hand.HHString.IndexOf("<game gamecode=", StringComparison.Ordinal);
            // The search for the end tag begins at start. With start 10 and the end tag at 90, end
            // is 97 and the cut is 87 characters.
            end = hand.HHString.IndexOf("</game>", start, StringComparison.Ordinal) + "</game>".Length;
            sw.WriteLine(hand.HHString.Substring(start, end - start));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteInitialContent(string fileName, Hand hand)
        {
            //write initial common parameters

            string contentToWrite =
                @"<?xml version=""1.0"" encoding=""utf-8""?>";

            int generalEnd = default(int);
            int generalStart = default(int);

            // The general section comes only from the first hand of a new file.
            generalStart = hand.HHString.IndexOf("<general>", StringComparison.Ordinal);
            generalEnd = hand.HHString.IndexOf("</general>", StringComparison.Ordinal) + "</general>".Length;

            contentToWrite += "\n" + hand.HHString.Substring(generalStart, generalEnd - generalStart);

            File.WriteAllText(fileName, contentToWrite);
        }

    }
}
