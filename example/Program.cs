// Does the desktop client's part: Example.exe SERVER PORT USER [SQL ...]
using System;
using KNmBenesBD;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (KNmBenes server = new KNmBenes())
            {
                IKNmBenes benes = server;
                // Fewer than three arguments throw IndexOutOfRangeException here, because args[0]
                // to args[2] are read without a check.
                benes.Set_Appserver(args[0], args[1]);

                object dataOut;
                string error;
                // A result of 1 means the login was refused, with the server's reason in error.
                if (benes.ProgramLogin(new object[] { args[2] }, out dataOut, out error) == 1)
                {
                    Console.WriteLine("Login refused: " + error);
                    return 1;
                }
                Console.WriteLine("Server date: " + benes.BuscarFechaServidor());

                for (int i = 3; i < args.Length; i++)
                {
                    // dataOut is one flat array of every value, row after row, so a two-column
                    // query over two rows prints four items.
                    if (benes.EjecutarSQL(new object[] { args[i] }, out dataOut, out error) == 0)
                        Console.WriteLine(args[i] + " -> " + String.Join<object>(" ", (object[])dataOut));
                    else
                        Console.WriteLine(args[i] + " -> error: " + error);
                }
            }
            // A failed statement only prints its error; the exit code stays 0.
            return 0;
        }
    }
}
