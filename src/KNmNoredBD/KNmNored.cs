/*
 * Gives COM clients data-provider calls (IAppServer) and program calls (IKNmNored), and forwards
 * each one to a WCF service through the single channel g_Canal. Set_Appserver must run first to
 * create that channel, and ProgramLogin normally follows it. The endpoint values and login data
 * those two calls receive are kept in fields, so InicializaServer can rebuild the channel and log
 * in again. Several methods use this to retry once after a CommunicationException or
 * TimeoutException, while the others report the failure. Errors raised inside the try blocks are
 * rethrown as COMException, so COM callers get the message text.
 */
using System;
using System.Runtime.InteropServices;
using KNmNoredBD.ServiceReference;
using Midas;
using KactusDiscovery;

namespace KNmNoredBD
{
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("4E1749D9-35AA-4713-AEAD-4D7B7E2D33A6"),
    ProgId("KNmNoredBD.KNmNored")]

    public class KNmNored : IKNmNored, IAppServer, IDisposable
    {
        /// <summary>
        /// Every forwarded call uses this channel. It is null until Set_Appserver runs, so a call
        /// made before that fails with a NullReferenceException, which the catch-all turns into a
        /// COMException; Dispose instead returns early.
        /// </summary>
        private IKNmNoredWCF g_Canal;

        #region "Métodos de IKNmNored"
        /// <summary>
        /// When a timeout or communication failure is reported rather than retried, this text is
        /// appended to the exception type name, e.g. System.TimeoutException followed by this
        /// sentence.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input and endpoint values kept from the last ProgramLogin and Set_Appserver calls,
        /// so InicializaServer can repeat them; g_data_out and g_Txterror only receive the outputs
        /// of that repeated login.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        string g_valueA;
        string g_valueB;

        public KNmNored() { }


        /// <summary>
        /// Rebuilds the channel from the saved endpoint values, then logs in again with the saved
        /// login data before a retry. Only a login result of 1 throws. A login that hits a
        /// communication failure or timeout returns 0 with the error text, so no exception is
        /// raised here and the caller's retry runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        #region "IAppServer"

        /// <summary>
        /// Retries once on a new channel after a CommunicationException or TimeoutException. The
        /// retry sits inside the catch block, so anything it throws reaches the caller without the
        /// COMException wrapping.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its handler must stay first;
            // otherwise service faults would trigger a reconnect instead of being reported.
            try
            {
                var vLisVariables = g_Canal.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than an empty one.
                return vLisVariables == null ? DBNull.Value : vLisVariables;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                var vLisVariables = g_Canal.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return vLisVariables == null ? DBNull.Value : vLisVariables;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var vLisVariables = g_Canal.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return vLisVariables == null ? DBNull.Value : vLisVariables;

            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // A DBNull Params becomes an empty string, which the next line wraps, so the service
            // always receives an array. DBNull gives { "" }, a scalar 5 gives { 5 }, and an
            // existing object[] is passed as is.
            if (Params == System.DBNull.Value) Params = "";
            object[] vLisParams;
            if (Params is object[]) { vLisParams = (object[])Params; } else { vLisParams = new object[] { Params }; }

            try
            {
                var vLisVariables = g_Canal.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vLisParams, ref OwnerData);

                // The caller's Params is reset to an empty string after the call; values the
                // service wrote back into vLisParams are not returned to it.
                Params = "";
                return vLisVariables;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single retry as AS_ApplyUpdates on both failure kinds, reusing the already
                // normalised vLisParams.
                InicializaServer();
                var vLisVariables = g_Canal.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vLisParams, ref OwnerData);

                Params = "";
                return vLisVariables;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var vLisVariables = g_Canal.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vLisParams, ref OwnerData);

                Params = "";
                return vLisVariables;
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lisData;
            // Data must be DBNull or an object[]. Any other value fails this cast before the try,
            // so its InvalidCastException is not converted to COMException. DBNull becomes { "" }.
            if (!(Data is DBNull)) { lisData = (object[])Data; } else { lisData = new object[] { "" }; }

            try
            {
                return g_Canal.AS_DataRequest(ProviderName, lisData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only communication failures are retried here; a timeout is reported with the
                // inactivity text in Message.
                InicializaServer();
                return g_Canal.AS_DataRequest(ProviderName, lisData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return g_Canal.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and retries once; a timeout is reported rather than retried.
                InicializaServer();
                return g_Canal.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return g_Canal.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single retry after a communication failure, and the same unwrapped
                // behaviour if the retry throws.
                InicializaServer();
                return g_Canal.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return g_Canal.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single retry after a communication failure; the ref OwnerData passes
                // through to the retried call.
                InicializaServer();
                return g_Canal.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // This is the only provider call with no retry; a communication failure is
                // reported with its own message.
                g_Canal.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "IKNmNored"
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so InicializaServer can repeat this login later even when
                // this call fails.
                g_data_in = p_data_in;
                // p_data_in must be an object[] or null; anything else throws
                // InvalidCastException, which is rethrown as a COMException carrying only its
                // message.
                object[] vDataArr = (object[])p_data_in;
                object[] vDataOUT;
                var retVal = g_Canal.ProgramLogin(vDataArr, out vDataOUT, out p_txtError);
                p_data_out = vDataOUT;
                return retVal;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Comunicación de WCF
                p_data_out = 0;
                // Communication failures and timeouts do not throw. The method returns 0, sets
                // p_data_out to 0 and puts the exception message in p_txtError, which
                // InicializaServer does not treat as a failure.
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                // Timeout, Sesion expirada
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vDataArr;
            // DBNull input becomes { "" }. Any other non-array fails the cast outside the try and
            // is not wrapped in COMException.
            if (pDataIN is DBNull)
            {
                vDataArr = new object[1];
                vDataArr[0] = "";
            }
            else
            {
                vDataArr = (object[])pDataIN;
            }
            try
            {
                object[] vDataOUT;
                int vResult = g_Canal.Generic(vDataArr, out vDataOUT);
                pDataOUT = vDataOUT;
                return vResult;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No retry here. Both communication failures and timeouts surface as the exception
                // type name joined directly to Message, with no separator.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return g_Canal.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // From here on, the type name and text are joined with two spaces, e.g.
                // System.TimeoutException, two spaces, then Message.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Calls without a return value still report failures as COMException, with no
                // retry.
                g_Canal.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]. A failed cast is caught by the catch-all and
                // returned as a COMException naming InvalidCastException.
                object[] vClsArcPro = (object[])pArrPrograma;
                object[] vClsPro;
                g_Canal.BuscarPathProgramaArreglo(vClsArcPro, pStParams, pStTipUsua, pStCodUsua, out vClsPro);
                pDataOUT = vClsPro;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Casting inside the try means a non-array input becomes a COMException rather
                // than an InvalidCastException.
                object[] vClsGenRMT = (object[])pDataIN;
                return g_Canal.GenerarRMT(vClsGenRMT);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] vClsEmpresa = (object[])pDataIN;
                // Same cast-inside-try rule as GenerarRMT.
                g_Canal.AsignaEmpresa(vClsEmpresa);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] vDataArr = (object[])pDataIN;
                object[] vDataOUT;
                int vResult = g_Canal.EjecutarSQL(vDataArr, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return vResult;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Excepciones de WCF
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Retries once after a communication failure or timeout, recasting pDataIN because
                // the try block's local is out of scope here. As in the provider calls, errors
                // from the retry are not wrapped.
                InicializaServer();
                object[] vDataArr = (object[])pDataIN;
                object[] vDataOUT;
                int vResult = g_Canal.EjecutarSQL(vDataArr, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return vResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] vDataArr = (object[])pDataIN;
                object[] vDataOUT;
                int vResult = g_Canal.EjecutarSQL(vDataArr, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return vResult;
            }
            catch (Exception ex)
            {
                // Otras excepciones
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Stores the two values for InicializaServer and replaces g_Canal with the Channel of a
        /// new ServiceWrapper built from them; the wrapper itself is not kept.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            ServiceWrapper<IKNmNoredWCF> vChannel = new ServiceWrapper<IKNmNoredWCF>(valueA,valueB);
            g_Canal = vChannel.Channel;
        }
        #endregion


        #endregion

        #region "Métodos privados"
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// WCF client channels implement IClientChannel. A faulted channel is aborted because Close
        /// on a faulted channel throws, while a channel in any other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (g_Canal == null) return;
            var vChannel = (System.ServiceModel.IClientChannel)g_Canal;
            if (vChannel.State == System.ServiceModel.CommunicationState.Faulted)
            {
                vChannel.Abort();
            }
            else
            {
                vChannel.Close();
            }
        }
        #endregion
    }
}
