// Stand-in: el servidor de aplicaciones Kactus (servicio WCF del contrato IKNmNoredWCF), que aquí no se tiene.
// Servidor simple en memoria; cada respuesta se calcula de la petición y de la sesión.
// Uso: mono stubs/KNmNoredWCF/bin/Debug/net48/KNmNoredWCF.exe [PUERTO]   (8090 por defecto)
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmNoredBD.ServiceReference;

namespace KNmNoredWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKactus : IKNmNoredWCF
    {
        // Datos compartidos por todas las sesiones (sobreviven a una reconexión): proveedor -> filas de texto.
        static readonly Dictionary<string, List<string>> g_Datos = new Dictionary<string, List<string>>();

        // Códigos de programa recibidos en ActualizarSalidas.
        public static readonly List<string> g_Salidas = new List<string>();

        string g_Usuario;
        string g_Empresa;

        public static ServiceHost AbrirServidor(int pPuerto)
        {
            ServiceHost vHost = new ServiceHost(typeof(ServidorKactus));
            vHost.AddServiceEndpoint(typeof(IKNmNoredWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + pPuerto + "/KNmNoredWCF");
            vHost.Open();
            return vHost;
        }

        static void Main(string[] args)
        {
            int vPuerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            AbrirServidor(vPuerto);
            Console.WriteLine("KNmNoredWCF escuchando en net.tcp://localhost:" + vPuerto + "/KNmNoredWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        void ValidarSesion()
        {
            if (g_Usuario == null) throw new FaultException("Sesión no iniciada");
        }

        // Filas del proveedor; se llama dentro de lock (g_Datos).
        List<string> BuscarFilas(string pProveedor)
        {
            List<string> vFilas;
            if (!g_Datos.TryGetValue(pProveedor, out vFilas)) throw new FaultException("Proveedor " + pProveedor + " no existe");
            return vFilas;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            string[] vFilas = Encoding.UTF8.GetString((byte[])Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            lock (g_Datos)
            {
                if (!g_Datos.ContainsKey(ProviderName)) g_Datos[ProviderName] = new List<string>();
                g_Datos[ProviderName].AddRange(vFilas);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            List<string> vFilas;
            lock (g_Datos)
            {
                vFilas = BuscarFilas(ProviderName).Where(f => f.Contains(CommandText)).ToList();
            }
            if (Count >= 0) vFilas = vFilas.Take(Count).ToList();
            RecsOut = vFilas.Count;
            return Encoding.UTF8.GetBytes(string.Join("\n", vFilas));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            lock (g_Datos) return string.Join(",", g_Datos.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            lock (g_Datos) return BuscarFilas(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            lock (g_Datos) return BuscarFilas(ProviderName).FirstOrDefault(f => f.StartsWith((string)Row));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            lock (g_Datos) BuscarFilas(ProviderName).RemoveAll(f => f.Contains(CommandText));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string vUsuario = pDataIN.Length > 1 ? pDataIN[0] as string : null;
            string vClave = pDataIN.Length > 1 ? pDataIN[1] as string : null;
            if (string.IsNullOrEmpty(vUsuario) || string.IsNullOrEmpty(vClave))
            {
                pDataOUT = null;
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            g_Usuario = vUsuario;
            pDataOUT = new object[] { vUsuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            lock (g_Salidas) g_Salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pArrPrograma.Select(c => (object)(c + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            g_Empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            string vSentencia = pDataIN[0] as string;
            if (string.IsNullOrEmpty(vSentencia))
            {
                pDataOUT = null;
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { g_Usuario, g_Empresa, vSentencia };
            pStError = "";
            return 0;
        }
    }
}
