// Hace la parte del cliente Delphi, que crea KNmNored por COM (ProgId KNmNoredBD.KNmNored).
// Uso: mono example/Ejemplo/bin/Debug/net48/Ejemplo.exe DIRECCION USUARIO CLAVE
using System;
using System.Text;
using KNmNoredBD;

namespace Ejemplo
{
    class Program
    {
        static int Main(string[] args)
        {
            KNmNored vServidor = new KNmNored();
            // The first argument is the server and port (as localhost:8090); the second must match
            // the service name in the address where the server listens.
            vServidor.Set_Appserver(args[0], "KNmNoredWCF");

            object vDataOUT;
            string vTxtError;
            // A result of 1 means the login was refused, and vTxtError holds the reason shown
            // before exiting.
            if (vServidor.ProgramLogin(new object[] { args[1], args[2] }, out vDataOUT, out vTxtError) == 1)
            {
                Console.WriteLine(vTxtError);
                return 1;
            }
            vServidor.AsignaEmpresa(new object[] { "EMPRESA1" });

            int vErrores;
            object vOwnerData = null;
            // Rows go as UTF-8 bytes, one row per line, with fields split by ';'.
            vServidor.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana\n2;Luis"), 0, out vErrores, ref vOwnerData);

            int vRegistros;
            object vParams = DBNull.Value;
            // The records come back as a byte array holding UTF-8 text, and vRegistros gives how
            // many rows it holds.
            object vDatos = vServidor.AS_GetRecords("Empleados", -1, out vRegistros, 0, "", ref vParams, ref vOwnerData);
            Console.WriteLine(vRegistros + " registros:");
            Console.WriteLine(Encoding.UTF8.GetString((byte[])vDatos));
            Console.WriteLine("Fecha del servidor: " + vServidor.BuscarFechaServidor());

            // Releases the channel to the server once all calls are done.
            vServidor.Dispose();
            return 0;
        }
    }
}
