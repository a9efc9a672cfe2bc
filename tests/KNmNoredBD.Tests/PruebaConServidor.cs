/*
 * Base of the test classes: each instance opens a fresh server host in this process on a free
 * loopback port, connects a KNmNored to it, and aborts the host in Dispose. Ingresar, Escribir and
 * Leer wrap the login, write and read calls that the tests repeat.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using KNmNoredBD;
using KNmNoredWCF;

namespace KNmNoredBD.Tests
{
    // Abre el servidor stand-in en un puerto libre y conecta KNmNored como lo hace el cliente Delphi.
    public abstract class PruebaConServidor : IDisposable
    {
        protected readonly int g_Puerto;
        protected ServiceHost g_Host;
        protected readonly KNmNored g_KNmNored;

        protected PruebaConServidor()
        {
            // Listening on port 0 makes the system pick a free port, and the listener is stopped
            // at once so the host can bind that port.
            TcpListener vLibre = new TcpListener(IPAddress.Loopback, 0);
            vLibre.Start();
            g_Puerto = ((IPEndPoint)vLibre.LocalEndpoint).Port;
            vLibre.Stop();
            g_Host = ServidorKactus.AbrirServidor(g_Puerto);
            g_KNmNored = Conectar();
        }

        protected KNmNored Conectar()
        {
            KNmNored vKNmNored = new KNmNored();
            vKNmNored.Set_Appserver("localhost:" + g_Puerto, "KNmNoredWCF");
            return vKNmNored;
        }

        /// <summary>
        /// The return code of ProgramLogin is ignored here, and NegocioTests relies on the session
        /// user being ana.
        /// </summary>
        protected void Ingresar(KNmNored pKNmNored = null)
        {
            object vDataOUT;
            string vTxtError;
            (pKNmNored ?? g_KNmNored).ProgramLogin(new object[] { "ana", "clave" }, out vDataOUT, out vTxtError);
        }

        protected object Escribir(string pProveedor, string pFilas)
        {
            int vErrores;
            object vOwnerData = null;
            return g_KNmNored.AS_ApplyUpdates(pProveedor, Encoding.UTF8.GetBytes(pFilas), 0, out vErrores, ref vOwnerData);
        }

        protected string Leer(string pProveedor, out int pRegistros)
        {
            object vParams = DBNull.Value;
            object vOwnerData = null;
            object vDatos = g_KNmNored.AS_GetRecords(pProveedor, -1, out pRegistros, 0, null, ref vParams, ref vOwnerData);
            return Encoding.UTF8.GetString((byte[])vDatos);
        }

        public void Dispose()
        {
            // g_Host is not readonly because a test replaces it with a reopened host, and this
            // aborts whichever host is current.
            g_Host.Abort();
        }
    }
}
