/*
 * Checks the business calls of KNmNored against the in-process server after logging in as ana,
 * mostly by comparing what the server echoes back or builds from the arguments. Where a call
 * returns nothing, the result is read straight from the server's static state.
 */
using System;
using Xunit;

namespace KNmNoredBD.Tests
{
    public class NegocioTests : PruebaConServidor
    {
        public NegocioTests()
        {
            Ingresar();
        }

        [Fact]
        public void Generic_reenvia_los_datos_y_acepta_DBNull()
        {
            object vDataOUT;
            Assert.Equal(2, g_KNmNored.Generic(new object[] { "a", "b" }, out vDataOUT));
            Assert.Equal(new object[] { "a", "b" }, (object[])vDataOUT);

            // Passing DBNull.Value is expected to reach the server as a one-element array holding
            // an empty string, which Generic echoes back along with its length, 1.
            Assert.Equal(1, g_KNmNored.Generic(DBNull.Value, out vDataOUT));
            Assert.Equal(new object[] { "" }, (object[])vDataOUT);
        }

        [Fact]
        public void BuscarFechaServidor_da_la_fecha_del_servidor()
        {
            Assert.InRange(g_KNmNored.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servidor()
        {
            g_KNmNored.ActualizarSalidas("NMPRG7");
            // The server runs in this process, so its public static list can be read directly;
            // Contains is used because other tests may add codes to the same list.
            Assert.Contains("NMPRG7", KNmNoredWCF.ServidorKactus.g_Salidas);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_da_la_ruta_de_cada_programa()
        {
            object vDataOUT;
            g_KNmNored.BuscarPathProgramaArreglo(new object[] { "NMPRG1", "NMPRG2" }, "-p", "A", "ana", out vDataOUT);
            Assert.Equal(new object[] { "NMPRG1.exe -p A ana", "NMPRG2.exe -p A ana" }, (object[])vDataOUT);
        }

        [Fact]
        public void GenerarRMT_reenvia_los_datos()
        {
            Assert.Equal(3, g_KNmNored.GenerarRMT(new object[] { "2026", "12", "EMP1" }));
        }

        [Fact]
        public void EjecutarSQL_con_la_empresa_asignada_y_sentencia_vacia()
        {
            g_KNmNored.AsignaEmpresa(new object[] { "EMP1" });
            object vDataOUT;
            string vStError;
            Assert.Equal(0, g_KNmNored.EjecutarSQL(new object[] { "SELECT 1" }, out vDataOUT, out vStError));
            // ana comes from the login in Ingresar and EMP1 from AsignaEmpresa, so both calls must
            // run on the same server session.
            Assert.Equal(new object[] { "ana", "EMP1", "SELECT 1" }, (object[])vDataOUT);

            Assert.Equal(1, g_KNmNored.EjecutarSQL(new object[] { "" }, out vDataOUT, out vStError));
            Assert.Equal("Sentencia vacía", vStError);
        }
    }
}
