/*
 * Checks the seven IAppServer calls of KNmNored against the server host opened in this process,
 * after logging in through Ingresar. Each test writes to its own provider name, since the server
 * keeps rows in a static table shared by every test and every host.
 */
using System;
using Xunit;

namespace KNmNoredBD.Tests
{
    public class IAppServerTests : PruebaConServidor
    {
        public IAppServerTests()
        {
            Ingresar();
        }

        [Fact]
        public void Lee_filas_y_datos_del_proveedor()
        {
            Escribir("Lectura", "1;Ana\n2;Luis");
            int vRegistros;
            Assert.Equal("1;Ana\n2;Luis", Leer("Lectura", out vRegistros));
            Assert.Equal(2, vRegistros);

            object vOwnerData = null;
            Assert.Contains("Lectura", ((string)g_KNmNored.AS_GetProviderNames()).Split(','));
            Assert.Equal(2, g_KNmNored.AS_GetParams("Lectura", ref vOwnerData));
            Assert.Equal("2;Luis", g_KNmNored.AS_RowRequest("Lectura", "2;", 0, ref vOwnerData));
            Assert.Equal("", g_KNmNored.AS_DataRequest("Lectura", DBNull.Value));
        }

        [Fact]
        public void Escribe_y_borra_filas()
        {
            // The server answers a write with null, and the assert expects it to arrive from
            // KNmNored as DBNull.Value.
            Assert.Equal(DBNull.Value, Escribir("Escritura", "1;Ana\n2;Luis"));

            object vParams = "";
            object vOwnerData = null;
            g_KNmNored.AS_Execute("Escritura", "Ana", ref vParams, ref vOwnerData);
            int vRegistros;
            Assert.Equal("2;Luis", Leer("Escritura", out vRegistros));
        }
    }
}
