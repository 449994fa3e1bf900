/*
 * Loads every public, non-abstract type ending in "Searcher" from matching DLLs beside the
 * executable, handing each constructor one shared IndexEvent. It then raises a sample event and
 * prints the lines collected by its callback.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Valravel.Implementation.Searcher;

namespace Valravel.ConsoleApplication
{
    class Program
    {
        static void Main(string[] args)
        {
            StringBuilder sb = new StringBuilder();
            IndexEvent eventObj = new IndexEvent();
            // Each line has the form "TypeName:args", so a sender of type FileSearcher yields
            // "FileSearcher:" followed by the arguments.
            eventObj.Actions = (sender, eventArgs) => sb.AppendLine(sender.GetType().Name + ":" + eventArgs);
            string[] fileNames = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*Searcher.dll");
            foreach (var fileName in fileNames)
            {
                var assembly = Assembly.LoadFrom(fileName);
                foreach (var type in assembly.GetTypes())
                {
                    if (type.IsPublic && !type.IsAbstract && type.Name.EndsWith("Searcher"))
                    {
                        try
                        {
                            // Types lacking a suitable constructor throw, print the message and
                            // are skipped; instances are not kept.
                            Activator.CreateInstance(type, new object[] { eventObj });
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }
            // Raised only after all loading finishes.
            eventObj.RaiseSampleEvent("valravel");
            Console.WriteLine(sb.ToString());
            Console.Read();
        }
    }
}
