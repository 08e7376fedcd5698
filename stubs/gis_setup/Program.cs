// Stand-in for gis_setup.exe, the scanner software's installer (a host program that can't be had
// here). It only records that it ran: one line in gis_setup.log in the working directory.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        File.AppendAllText("gis_setup.log", DateTime.Now.ToString("G") + " gis_setup ran" + Environment.NewLine);
        Console.WriteLine("gis_setup ran");
    }
}
