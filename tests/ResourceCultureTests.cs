/*
 * Checks that the CI property of a new ResourceCulture is the en-US culture.
 */
using System;
using Configuation;
using Xunit;

namespace Configuation.Tests
{
    public class ResourceCultureTests
    {
        [Fact]
        public void CI_IsTheSharedCulture()
        {
            Assert.Equal("en-US", new ResourceCulture().CI.Name);
        }
    }
}
