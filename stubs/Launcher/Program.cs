/*
 * Stand-in for the phone: plays the phone for PhoneApp1. It starts the app as the phone does,
 * then reads commands from standard input (tap NAME, key CODE [MS], back) and prints the screen
 * after each; --theme light picks the phone's light theme.
 */
using System;
using System.Text;
using Microsoft.Phone;

class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        PhoneHost.Run(() => new PhoneApp1.App(), args, Console.In, Console.Out);
    }
}
