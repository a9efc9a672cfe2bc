/*
 * Checks the session behaviour of KNmNored: login results, server faults turned into COMException,
 * data kept after the server restarts, and calls made after Dispose. Unlike the other test
 * classes, the constructor does not log in, so each test calls Ingresar itself where it needs a
 * session.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmNoredBD.Tests
{
    public class SesionTests : PruebaConServidor
    {
        [Fact]
        public void ProgramLogin_acepta_y_rechaza()
        {
            object vDataOUT;
            string vTxtError;
            // An empty password is refused with code 1 and the message text, and the right pair
            // then gives 0 with the user name back.
            Assert.Equal(1, g_KNmNored.ProgramLogin(new object[] { "ana", "" }, out vDataOUT, out vTxtError));
            Assert.Equal("Usuario o clave no válidos", vTxtError);

            Assert.Equal(0, g_KNmNored.ProgramLogin(new object[] { "ana", "clave" }, out vDataOUT, out vTxtError));
            Assert.Equal(new object[] { "ana" }, (object[])vDataOUT);
        }

        [Fact]
        public void Fallo_del_servidor_llega_como_COMException()
        {
            Ingresar();
            int vRegistros;
            COMException vError = Assert.Throws<COMException>(() => Leer("NoExiste", out vRegistros));
            // The fault text the server throws for an unknown provider is expected as the
            // exception message, unchanged.
            Assert.Equal("Proveedor NoExiste no existe", vError.Message);
        }

        [Fact]
        public void Sesion_perdida_reconecta_e_ingresa_de_nuevo()
        {
            // Bajo Mono el servidor atiende una conexión nueva a la vez: cada cliente ingresa antes de crear el siguiente.
            Ingresar();
            KNmNored vOtroCliente = Conectar();
            Ingresar(vOtroCliente);
            Escribir("Reconexion", "fila1");
            // Aborting and reopening the host on the same port drops every session, but the rows
            // written stay because the server keeps them in a static table.
            g_Host.Abort();
            g_Host = KNmNoredWCF.ServidorKactus.AbrirServidor(g_Puerto);

            // Mono no deja en Faulted el canal tras el primer fallo: cada cliente prueba su primera llamada.
            object vDataOUT;
            COMException vError = Assert.Throws<COMException>(() => vOtroCliente.Generic(new object[] { "x" }, out vDataOUT));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", vError.Message);

            int vRegistros;
            Assert.Equal("fila1", Leer("Reconexion", out vRegistros));
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            Ingresar();
            g_KNmNored.Dispose();
            object vDataOUT;
            COMException vError = Assert.Throws<COMException>(() => g_KNmNored.Generic(new object[] { "x" }, out vDataOUT));
            Assert.Contains("ObjectDisposedException", vError.Message);
        }
    }
}
