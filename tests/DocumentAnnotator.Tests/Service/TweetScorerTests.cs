/*
 * Checks the TweetScorer SOAP endpoint against a service started in process: with the shipped
 * sentiment taxonomy saved to its repository, four texts score 1, -1, 0 and 0, and with no
 * taxonomy, scoring faults.
 */
using System.IO;
using System.ServiceModel;
using DRAVIREL.DocumentAnnotator;
using ObvaTor.Core.Utils;
using Xunit;

namespace DocumentAnnotator.Tests.Service
{
    public class TweetScorerTests
    {
        /// <summary>
        /// Builds a new channel on each call, so every assertion below uses its own client.
        /// </summary>
        private static ITweetScorer Scorer()
        {
            return ServiceRunner.Soap<ITweetScorer>("TweetScorer");
        }

        [Fact]
        public void ShippedSentimentTaxonomyScoresTexts()
        {
            // Loaded from the data subfolder, which the runner's constructor leaves alone while it
            // clears the repository and index folders.
            var sentiment = TaxonomySerializer.Load(Path.Combine(ServiceRunner.ProgramDataDir, "data", "Sentiment.artx")).Taxonomy;
            using (new ServiceRunner(sentiment))
            {
                Assert.Equal(1f, Scorer().Score("What a great day, I am so happy!"));
                Assert.Equal(-1f, Scorer().Score("Terrible service, I hate waiting."));
                Assert.Equal(0f, Scorer().Score("Good food but a sad ending."));
                Assert.Equal(0f, Scorer().Score("The train leaves at nine."));
            }
        }

        [Fact]
        public void WithoutSentimentTaxonomyScoreFaults()
        {
            using (new ServiceRunner())
            {
                var fault = Assert.ThrowsAny<FaultException>(() => Scorer().Score("great"));
                Assert.Contains("Searcher not initialized", fault.Message);
            }
        }
    }
}
