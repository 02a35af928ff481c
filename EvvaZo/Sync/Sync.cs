/*
 * Implements a generic download sync. Each subclass passes in an endpoint, a function name and a
 * dialog title, and sets _lastUpdate itself. excSyncAsync checks connectivity, renews the session
 * through CheckLogin and opens a progress dialog. It then posts the last-sync time and upserts
 * each returned record of T into the local SQLite table by primary key. onFinishSync is the hook
 * subclasses override to store a new timestamp, and it runs only when at least one record arrived.
 */
using Acr.UserDialogs;
using EvvaZo.Interfaces;
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvvaZo.Sync
{
    public class Sync<T> : ISync
    {

        protected DatabaseServices _dataBase;
        protected HttpConnectEx _httpConnection;
        protected readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// Created by ShowDialog and hidden and disposed at the end of each run, so ShowDialog must
        /// come before any use.
        /// </summary>
        protected IProgressDialog ProgressDialog;
        protected string _title;
        private LoginServices _loginServices;

        public string _endPoint { get; set; }
        public Action<int,int> ProgressSync { get; set; }
        public string _functionName { get; set; }
        /// <summary>
        /// Left unset here; each subclass constructor fills it from its Settings timestamp in
        /// dd/MM/yyyy HH:mm:ss form, and it is sent unchanged as ultimaSync.
        /// </summary>
        public string _lastUpdate { get; set; }
        public IUserDialogs openDialog { get; }


        public Sync(string endPoint, string functionName, string title, DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices)
        {
            _title = title;
            _endPoint = endPoint;
            _functionName = functionName;
            _dataBase = databaseServices;
            _httpConnection = httpConnectEx;

            openDialog = UserDialogs.Instance;
            _pageDialogService = pageDialogService;
            _loginServices = loginServices;
        }



        /// <summary>
        /// Opens a non-deterministic progress dialog titled with _title and keeps it in
        /// ProgressDialog for the caller to hide.
        /// </summary>
        public void ShowDialog()
        {

            var cfg = new ProgressDialogConfig()
               .SetTitle(_title)
               .SetIsDeterministic(false);

            ProgressDialog = openDialog.Progress(cfg);
        }

        /// <summary>
        /// A login loaded without a session token is renewed online with the session's CPF and
        /// password, so later requests carry a session.
        /// </summary>
        protected async Task CheckLogin()
        {
            if (AuthServices.IsAuth && !AuthServices.IsOnlineAuth)
            {
                await _loginServices.DoLogin(AuthServices.UserAuth.Vendedor.Cpf, AuthServices.UserAuth.Vendedor.Senha);
            }
        }

        public virtual async Task excSyncAsync() {

            // Without a connection, only the alert at the end is shown and no request or dialog is
            // made.
            if (CrossConnectivity.Current.IsConnected)
            {
                //Se estiver autenticado e não tiver os dados da sessão, faz o login novamente
                await CheckLogin();

                ShowDialog();
                
                // The only request parameter is the stored last-sync time under the key
                // ultimaSync.
                var data = new JObject();
                data["ultimaSync"] = _lastUpdate;
                try
                {
                    // PostAsync returns null when the server's inner Json is "{}". It throws on a
                    // failed status or a reported error, and both cases land in the catch below.
                    var list = await _httpConnection.PostAsync<List<T>>(_endPoint, _functionName, data);
                    if(list != null)
                    {

                        // An empty list leaves the stored timestamp unchanged, so the next run
                        // sends the same ultimaSync.
                        if (list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                                // InsertOrReplace overwrites any row with the same primary key, so
                                // re-sent records update rather than duplicate.
                                _dataBase.DbConnection.InsertOrReplace(item);
                            }
                            onFinishSync();
                        }
                    }
                    
                }
                catch (Exception ex)
                {

                    // Network, status, server and database-write failures all end in this one
                    // alert, and records already upserted before the failure stay in the table.
                    await _pageDialogService.DisplayAlertAsync("Aviso", "Houve um erro de comunicação, por favor tenta novamente mais tarde.", "Fechar");
                }
                finally
                {
                    // Runs on both the success path and the failure path, so the dialog from
                    // ShowDialog is closed either way.
                    ProgressDialog.Hide();
                    ProgressDialog.Dispose();
                }
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Sem Conexão", "Para fazer a sincronização é necessário estar conectado na internet", "Fechar");
            }
        }


        /// <summary>
        /// Empty by default; subclasses call it through base and then save the current local time
        /// as their next _lastUpdate.
        /// </summary>
        protected virtual void onFinishSync()
        {
        }

    }
}
