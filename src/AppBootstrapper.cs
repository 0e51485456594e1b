using System;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Caliburn.Micro;

namespace MySchedular
{
    /// <summary>
    /// Root view model shown at startup; the MEF container set up here resolves every instance
    /// Caliburn.Micro asks for.
    /// </summary>
    public class AppBootstrapper : Bootstrapper<LoadingViewModel>
    {
        CompositionContainer container;

        protected override void Configure()
        {
            // Catalog covers every assembly Caliburn.Micro scans, so any [Export] in them can be
            // resolved.
            container = new CompositionContainer(
                new AggregateCatalog(AssemblySource.Instance.Select(x => new AssemblyCatalog(x)).OfType<ComposablePartCatalog>()));
			
            var batch = new CompositionBatch();

            batch.AddExportedValue<IWindowManager>(new AppWindowManager());
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            // The container exports itself so parts can import it.
            batch.AddExportedValue(container);

            container.Compose(batch);
        }

        protected override object GetInstance(Type serviceType, string key)
        {
            // An empty key resolves by the type's contract name; otherwise the key is the
            // contract.
            string contract = string.IsNullOrEmpty(key) ? AttributedModelServices.GetContractName(serviceType) : key;
            var exports = container.GetExportedValues<object>(contract);

            if (exports.Count() > 0)
            {
                // When several exports match, the first one wins.
                return exports.First();
            }

            throw new Exception(string.Format("Could not locate any instances of contract {0}.", contract));
        }
    }
}
